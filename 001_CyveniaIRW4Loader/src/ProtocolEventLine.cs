/*
 * Reads one protocol line and, while reading it, appends it to the EventLineList of the log,
 * bunker or fixator that its code points to, looked up by ElementNumber.
 */
using System;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class ProtocolEventLine
    {
        private RunReportInfo owner;
        private ProtocolEvent parent;

        public byte Code { get; internal set; }
        /// <summary>
        /// Looked up again on every access.
        /// </summary>
        public string CodeString { get { return ProtocolEventLineCode.GetById(Code); } }
        public int ElementNumber { get; internal set; }
        public int IndexOrGroup { get; internal set; }
        public int Start { get; internal set; }
        public int DelayIzZa { get; internal set; }
        public int Action { get; internal set; }
        public int DelayOn { get; internal set; }
        public int EnterNumber { get; internal set; }

        /// <summary>
        /// Returns a negative, zero or positive difference of start minutes, for use with
        /// List.Sort.
        /// </summary>
        public static int Compare(ProtocolEventLine pel1, ProtocolEventLine pel2)
        {
            return pel1.Start - pel2.Start;
        }

        /// <summary>
        /// The fields are read in a fixed order, 1 + 4 + 2 + 4 + 4 + 4 + 4 = 23 bytes, before the
        /// code is examined.
        /// </summary>
        internal ProtocolEventLine(BinaryReader reader, ProtocolEvent parent, RunReportInfo owner)
        {
            this.owner = owner;
            this.parent = parent;
            Code = reader.ReadByte();
            ElementNumber = reader.ReadInt32();
            IndexOrGroup = reader.ReadInt16();
            Start = reader.ReadInt32();
            DelayIzZa = reader.ReadInt32();
            Action = reader.ReadInt32();
            DelayOn = reader.ReadInt32();
            
            // Checks run in the order log, bunker, fixator, and the first match wins. An unknown
            // element number throws from GetByNumber and stops the whole load.
            if (ProtocolEventLineCode.IsLogCode(Code))
            {
                owner.LogList.GetByNumber(ElementNumber).EventLineList.Add(this);
                return;
            }
            if (ProtocolEventLineCode.IsBuCode(Code))
            {
                owner.BunkerList.GetByNumber(ElementNumber).EventLineList.Add(this);
                return;
            }
            if (ProtocolEventLineCode.IsFixCode(Code))
            {
                owner.FixatorList.GetByNumber(ElementNumber).EventLineList.Add(this);
                return;
            }
            if (ProtocolEventLineCode.IsLocoCode(Code))
            {

            }
        }
        public override string ToString()
        {
            return CodeString + " " + DelayOn + " " + DelayIzZa;
        }
    }
}
