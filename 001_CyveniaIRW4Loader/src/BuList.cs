/*
 * Reads either the fixator block or the bunker block, chosen by type, and looks elements up by
 * number. The constructor seeks to the block's offset taken from Description, so Description must
 * already be loaded. It reads a 32-bit element count, a 16-bit partial-element count and the
 * elements. For bunkers only, it then seeks to the index table and attaches each index to its
 * element. It also adds a carrying point to that element for every index time.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class BuList : List<Bu>
    {
        private RunReportInfo owner;
        private BuListType type;

        public int PartialElmsCount { get; internal set; }

        public Bu GetByNumber(int number)
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].Number == number)
                    return this[i];
            // The search is linear, and an unknown number throws; the message names the list kind
            // taken from type.
            throw new Exception("Не найдено " + (type == BuListType.Bunker ? "бункерного элемента" : "фиксатора") + " с номером:" + number);
        }

        internal BuList(BinaryReader reader, RunReportInfo owner, BuListType type)
        {
            this.owner = owner;
            this.type = type;

            reader.BaseStream.Seek(type == BuListType.Bunker ? owner.Description.BunkersBlockShift : owner.Description.FixatorsBlockShift, SeekOrigin.Begin);

            int cnt = reader.ReadInt32();
            PartialElmsCount = reader.ReadInt16();
            for (int i = 0; i < cnt; i++)
                Add(new Bu(reader, owner));

            if (type == BuListType.Bunker)
            {
                reader.BaseStream.Seek(owner.Description.BunkerIndexesTableShift, SeekOrigin.Begin);
                cnt = reader.ReadInt32();
                for (int i = 0; i < cnt; i++)
                {
                    Index index = new Index(reader, owner);
                    Bu bu = GetByNumber(index.BuNumber);
                    bu.IndexList.Add(index);
                    foreach (ValueByTime vbt in index)
                        bu.CreateIfNotExist(vbt.Time);
                }
            }
        }
    }
}
