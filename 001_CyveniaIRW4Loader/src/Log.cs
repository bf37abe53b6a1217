/*
 * Reads one log element with a per-minute busy bitmap and collects the protocol event lines that
 * name it. The bitmap is read as bytes, unpacked by BitArray starting from the lowest bit of the
 * first byte, and cut to Period entries. GetBusyByDelByMinute builds a separate map that marks the
 * minutes covered by the delays of the collected lines.
 */
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class Log
    {
        private RunReportInfo owner;

        public int Number { get; internal set; }
        public int BuNumber { get; internal set; }
        public string Name { get; internal set; }
        public bool[] BusyByMinute;
        public List<ProtocolEventLine> EventLineList { get; internal set; }

        public bool[] GetBusyByDelByMinute()
        {
            var res = new bool[BusyByMinute.Length];
            for (int i = 0; i < BusyByMinute.Length; i++ )
                res[i] = false;
            foreach (ProtocolEventLine pel in EventLineList)
                for (int i = pel.Start; i < pel.Start + pel.DelayOn; i++)
                    if( i < BusyByMinute.Length)
                        res[i] = true;
            return res;
        }

        internal Log(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            Number = reader.ReadInt32();
            BuNumber = reader.ReadInt32();
            int nameLen = reader.ReadInt16();
            char[] cName = reader.ReadChars(nameLen);
            Name = AdditionalString.CharArrayToString(cName);

            // This is the number of bytes needed for Period bits: Period 1440 gives 1439 / 8 + 1 =
            // 180 bytes, and Period 10 gives 2 bytes, of which 10 bits are used.
            int byteLen = (owner.Description.Period - 1) / 8 + 1;
            var BA = new System.Collections.BitArray(reader.ReadBytes(byteLen));
            BusyByMinute = new bool[owner.Description.Period];
            for (int i = 0; i < BusyByMinute.Length; i++)
                BusyByMinute[i] = BA[i];
            EventLineList = new List<ProtocolEventLine>();
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}) {2}", Number, BuNumber, Name);
        }
    }
}
