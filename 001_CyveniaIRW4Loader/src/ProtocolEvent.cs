/*
 * Reads one protocol event header and its lines, and computes locomotive idle time from those
 * lines. Each line gets an enter number: the event's own, until a line with code 128 appears. From
 * that line on, its element number is used.
 */
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class ProtocolEvent
    {
        private RunReportInfo owner;

        public int OperationNumber { get; internal set; }
        public int Start { get; internal set; }
        public byte Priority { get; internal set; }
        public byte EnterNumber { get; internal set; }
        public int VarintCode { get; internal set; }
        public int StartDelay { get; internal set; }
        public int FullDelay { get; internal set; }
        public int Finish { get; internal set; }
        public int ParentProtocolEventIndex { get; internal set; }
        public int Reserve { get; internal set; }

        public List<ProtocolEventLine> LineList { get; internal set; }

        internal ProtocolEvent(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            OperationNumber = reader.ReadInt32();
            Start = reader.ReadInt32();
            Priority = reader.ReadByte();
            EnterNumber = reader.ReadByte();
            VarintCode = reader.ReadInt32();
            StartDelay = reader.ReadInt32();
            FullDelay = reader.ReadInt32();
            Finish = reader.ReadInt32();
            ParentProtocolEventIndex = reader.ReadInt32();
            Reserve = reader.ReadInt32();
            LineList = new List<ProtocolEventLine>();
            int cnt = reader.ReadInt16();

            // With EnterNumber 1 and lines coded 5, 128 (element 3) and 7, the lines get enter
            // numbers 1, 3 and 3.
            int ptn = EnterNumber;
            for (int i = 0; i < cnt; i++)
            {
                var pel = new ProtocolEventLine(reader, this, owner);
                LineList.Add(pel);
                if (pel.Code == 128)
                    ptn = pel.ElementNumber;
                pel.EnterNumber = ptn;
            }
        }

        /// <summary>
        /// Sums DelayOn over lines coded 0 to 2, counted only after a line with code 100 and until
        /// the next line with code 101. A line that starts before startMinute contributes only the
        /// part after it: Start 10, DelayOn 8 and startMinute 14 give 10 + 8 - 14 = 4, while
        /// startMinute 20 gives 0.
        /// </summary>
        public int GetLocoIdle(int startMinute)
        {
            int res = 0;
            bool canCalc = false;
            foreach (ProtocolEventLine line in LineList)
            {
                if (line.Code == 100)
                    canCalc = true;
                
                if (canCalc && line.Code >= 0 && line.Code <= 2 && line.DelayOn > 0)
                {
                    if (line.Start < startMinute)
                    {
                        int diff = line.Start + line.DelayOn - startMinute;
                        res += diff > 0 ? diff : 0;
                    }
                    else
                        res += line.DelayOn;
                }
                if (line.Code == 101)
                    canCalc = false;
            }
            return res;
        }
    }
}
