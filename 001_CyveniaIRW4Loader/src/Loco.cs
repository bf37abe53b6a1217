/*
 * Reads one locomotive record: a 32-bit number, a 16-bit group number, and a name stored as a
 * 16-bit length plus characters, trimmed at NUL. Then comes a 32-bit count and that many
 * locomotive events, which become the list's items.
 */
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class Loco : List<ProtocolLocoEvent>
    {
        private RunReportInfo owner;

        public int Number { get; internal set; }
        public int GroupNumber { get; internal set; }
        public string Name { get; internal set; }

        internal Loco(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            Number = reader.ReadInt32();
            GroupNumber = reader.ReadInt16();
            int nameLen = reader.ReadInt16();
            char[] cName = reader.ReadChars(nameLen);
            Name = AdditionalString.CharArrayToString(cName);

            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                Add(new ProtocolLocoEvent(reader, owner));

        }

        public override string ToString()
        {
            return string.Format("({0}, {1}) {2}", Number, GroupNumber, Name);
        }
    }
}
