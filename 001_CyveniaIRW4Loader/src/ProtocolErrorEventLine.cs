/*
 * Reads one error line: a type byte, a 32-bit element number, and a main-reason byte where any
 * nonzero value counts as true.
 */
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class ProtocolErrorEventLine
    {
        private RunReportInfo owner;
        public CyveniaElementType ElementType { get; internal set; }
        public int ElementNumber { get; internal set; }
        public bool MainReason { get; internal set; }

        internal ProtocolErrorEventLine(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            byte et = reader.ReadByte();
            // Bytes 0 to 3 are cast directly to the enum; 4 and above map to undefined.
            if (et < 4)
                ElementType = (CyveniaElementType)et;
            else
                ElementType = CyveniaElementType.undefined;
            ElementNumber = reader.ReadInt32();
            MainReason = reader.ReadByte() != 0;
        }
    }
}
