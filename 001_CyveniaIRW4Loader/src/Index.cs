/*
 * Holds one index's value series for a numbered element. It reads the element number (32-bit), the
 * index number (16-bit), a 32-bit point count and the points, kept in file order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class Index : List<ValueByTime>
    {
        private RunReportInfo owner;

        public int BuNumber { get; internal set; }
        public int Number { get; internal set; }
        public List<ProtocolEventLine> EventLineList { get; internal set; }

        internal Index(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            BuNumber = reader.ReadInt32();
            Number = reader.ReadInt16();
            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                Add(new ValueByTime(reader, owner));
            EventLineList = new List<ProtocolEventLine>();
        }

        /// <summary>
        /// Creates an empty index whose EventLineList stays null; IndexList returns it when a
        /// number is not found.
        /// </summary>
        internal Index()
        {

        }

        public override string ToString()
        {
            return string.Format("БУ{1}[{0}]", Number, BuNumber);
        }
    }
}
