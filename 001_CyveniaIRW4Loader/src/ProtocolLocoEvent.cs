/*
 * Reads one locomotive event: a 32-bit time, a 32-bit location, a one-byte busy flag, and then
 * 32-bit operation and protocol event numbers, 17 bytes in all.
 */
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class ProtocolLocoEvent
    {
        private RunReportInfo owner;

        public int Time { get; internal set; }
        public int Location { get; internal set; }
        public bool Busy { get; internal set; }
        public int OperationNumber { get; internal set; }
        public int ProtocolEventNumber { get; internal set; }

        internal ProtocolLocoEvent(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            Time = reader.ReadInt32();
            Location = reader.ReadInt32();
            Busy = reader.ReadBoolean();
            OperationNumber = reader.ReadInt32();
            ProtocolEventNumber = reader.ReadInt32();
            }
    }
}
