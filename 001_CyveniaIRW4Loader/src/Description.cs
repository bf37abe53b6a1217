/*
 * Reads the fixed header at the start of the file: a 16-byte id, a two-character format version,
 * four 32-bit run values, a 32-character program name, and the byte offsets of the other blocks.
 * The offsets are internal and drive the Seek calls of the list constructors, so RunReportInfo
 * builds Description before anything else. Log uses Period as the number of minutes in each busy
 * bitmap.
 */
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class Description
    {
        private RunReportInfo owner;

        public byte[] ID { get; private set; }
        public int FormatVersion { get; private set; }
        public int CrossControlDateTime { get; private set; }
        public int RundomNumberSeriesCode { get; private set; }
        public int AdditionalRundomNumberSeriesCode { get; private set; }
        public int Period { get; private set; }
        public string ProgramName { get; private set; }
        internal int OperationBlockShift { get; private set; }
        internal int LogsBlockShift { get; private set; }
        internal int FixatorsBlockShift { get; private set; }
        internal int BunkersBlockShift { get; private set; }
        internal int BunkerIndexesTableShift { get; private set; }
        internal int LocosBlockShift { get; private set; }
        internal int ProtocolBlockShift { get; private set; }
        internal int AdditionalProtocolBlockShift { get; private set; }
        internal int StructureBlockShift { get; private set; }
        internal int ServiceBlockShift { get; private set; }

        internal Description(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;

            // The header is read from offset 0 whatever the stream's current position.
            reader.BaseStream.Seek(0, SeekOrigin.Begin);

            ID = reader.ReadBytes(16);

            // The version is stored as two characters decoded with the reader's encoding, so '2'
            // and '6' give 26, which Operation compares against. The pair must form an integer, or
            // int.Parse throws.
            string chV = reader.ReadChar().ToString() + reader.ReadChar().ToString();
            FormatVersion = int.Parse(chV);

            CrossControlDateTime = reader.ReadInt32();
            RundomNumberSeriesCode = reader.ReadInt32();
            AdditionalRundomNumberSeriesCode = reader.ReadInt32();
            Period = reader.ReadInt32();

            // A fixed 32-character field, trimmed at the first NUL.
            char[] cProgName = reader.ReadChars(32);
            ProgramName = AdditionalString.CharArrayToString(cProgName);

            OperationBlockShift = reader.ReadInt32();
            LogsBlockShift = reader.ReadInt32();
            FixatorsBlockShift = reader.ReadInt32();
            BunkersBlockShift = reader.ReadInt32();
            BunkerIndexesTableShift = reader.ReadInt32();
            LocosBlockShift = reader.ReadInt32();
            ProtocolBlockShift = reader.ReadInt32();
            AdditionalProtocolBlockShift = reader.ReadInt32();
            StructureBlockShift = reader.ReadInt32();
            ServiceBlockShift = reader.ReadInt32();
        }
    }
}
