/*
 * Reads one error record: operation number, start, priority, enter number, parent event index and
 * a reserve field, then a 16-bit line count and the lines.
 */
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    /// <summary>
    /// Запись об ошибке
    /// </summary>
    public sealed class ProtocolErrorEvent
    {
        private RunReportInfo owner;

        public int OperationNumber { get; internal set; }
        public int Start { get; internal set; }
        public byte Priority { get; internal set; }
        public byte EnterNumber { get; internal set; }
        public int ParentProtocolEventIndex { get; internal set; }
        public int Reserve { get; internal set; }

        public List<ProtocolErrorEventLine> LineList { get; internal set; }

        internal ProtocolErrorEvent(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            OperationNumber = reader.ReadInt32();
            Start = reader.ReadInt32();
            Priority = reader.ReadByte();
            EnterNumber = reader.ReadByte();
            ParentProtocolEventIndex = reader.ReadInt32();
            Reserve = reader.ReadInt32();
            LineList = new List<ProtocolErrorEventLine>();
            int cnt = reader.ReadInt16();
            for (int i = 0; i < cnt; i++)
            {
                // Each line is read in full before the check, so skipping one keeps the reader
                // aligned. Lines typed undefined, which include every type byte of 4 or more, are
                // not kept, so LineList can be shorter than the count.
                ProtocolErrorEventLine pel = new ProtocolErrorEventLine(reader, owner);
                if (pel.ElementType != CyveniaElementType.undefined)
                    LineList.Add(pel);
            }
        }
    }
}
