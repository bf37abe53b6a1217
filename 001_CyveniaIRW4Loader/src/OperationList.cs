/*
 * Reads the operation block at OperationBlockShift (a 32-bit count, then the operations) and finds
 * operations by number or by exact name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class OperationList : List<Operation>
    {
        private RunReportInfo owner;

        /// <summary>
        /// A linear search that returns the first match. When errorIfNotExists is false, a miss
        /// returns null instead of throwing, so callers must check for null.
        /// </summary>
        public Operation GetByNumber(int number, bool errorIfNotExists = true)
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].Number == number)
                    return this[i];
            if (errorIfNotExists)
                throw new Exception("Не найдено операции с номером:" + number);
            return null;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, against names already trimmed at the first
        /// NUL.
        /// </summary>
        public Operation GetByName(string name, bool errorIfNotExists = true)
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].Name == name)
                    return this[i];
            if (errorIfNotExists)
                throw new Exception("Не найдено операции с именем:" + name);
            return null;
        }

        internal OperationList(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            reader.BaseStream.Seek(owner.Description.OperationBlockShift, SeekOrigin.Begin);

            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                Add(new Operation(reader, owner));
        }
    }
}
