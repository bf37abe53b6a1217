/*
 * Reads the protocol from wherever the reader stands, without seeking: a 32-bit event count and a
 * further 32-bit value, then the events, then error events and special records, each list preceded
 * by its own 32-bit count.
 */
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class Protocol
    {
        private RunReportInfo owner;
        public List<ProtocolEvent> EventList { get; internal set; }
        public List<ProtocolErrorEvent> ErrorEventList { get; internal set; }
        public List<ProtocolSpecialRecord> SpecialRecordList { get; internal set; }
        
        internal Protocol(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            EventList = new List<ProtocolEvent>(); 
            ErrorEventList = new List<ProtocolErrorEvent>();
            SpecialRecordList = new List<ProtocolSpecialRecord>();
            int lastindex = reader.ReadInt32();
            int lastev = reader.ReadInt32();
            for (int i = 0; i < lastindex; i++)
            {
                // Each event reads its lines, and those lines attach themselves to logs, bunkers
                // and fixators. Those lists must therefore be loaded before the protocol.
                EventList.Add(new ProtocolEvent(reader, owner));
            }
            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                ErrorEventList.Add(new ProtocolErrorEvent(reader, owner));
            }
            cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                SpecialRecordList.Add(new ProtocolSpecialRecord(reader, owner));
            }
        }
    }
}
