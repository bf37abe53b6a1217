/*
 * Reads one area record: a 32-bit number, then a name stored as a 16-bit length and that many
 * characters, trimmed at the first NUL.
 */
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class Area
    {
        private RunReportInfo owner;

        public int Number { get; internal set; }
        public string Name { get; internal set; }

        internal Area(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;

            Number = reader.ReadInt32();
            int nameLen = reader.ReadInt16();
            char[] cName = reader.ReadChars(nameLen);
            Name = AdditionalString.CharArrayToString(cName);
        }
    }
}
