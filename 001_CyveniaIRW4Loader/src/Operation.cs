/*
 * Reads one operation: a 32-bit number, a name in a fixed 121-character field trimmed at NUL, and,
 * from format version 26 on, a 32-bit maximum delay.
 */
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class Operation
    {
        private RunReportInfo owner;
        public int Number { get; internal set; }
        public string Name { get; internal set; }
        public int MaxDelay { get; internal set; }

        internal Operation(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            this.Number = reader.ReadInt32();
            char[] cName = reader.ReadChars(121);
            this.Name = AdditionalString.CharArrayToString(cName);
            // Older files have no such field. -1 marks its absence, and ToString then leaves the
            // delay out.
            MaxDelay = owner.Description.FormatVersion >= 26 ? reader.ReadInt32() : -1;
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1}{2}", Number, Name, MaxDelay == -1 ? "" : " (пред.задержка " + MaxDelay + ")");
        }
    }
}
