/*
 * Reads the log block: it seeks to LogsBlockShift, then reads a 32-bit count and that many logs.
 * GetByNumber searches linearly and throws for an unknown number. ProtocolEventLine uses it to
 * attach event lines, so an unknown log number aborts the whole load.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class LogList : List<Log>
    {
        private RunReportInfo owner;

        public Log GetByNumber(int number)
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].Number == number)
                    return this[i];
            throw new Exception("Не найдено логического элемента с номером:" + number);
        }

        internal LogList(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            reader.BaseStream.Seek(owner.Description.LogsBlockShift, SeekOrigin.Begin);
            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                Add(new Log(reader, owner));
        }
    }
}
