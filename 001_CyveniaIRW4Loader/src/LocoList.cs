/*
 * Reads the locomotive block at LocosBlockShift: a 32-bit area count and the areas, kept in
 * AreaList, then a 32-bit locomotive count and the locomotives. GetByNumber searches linearly and
 * throws for an unknown number. The reader is left after the last locomotive, which is where
 * Protocol starts reading.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class LocoList : List<Loco>
    {
        private RunReportInfo owner;

        public List<Area> AreaList { get; internal set; }

        public Loco GetByNumber(int number)
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].Number == number)
                    return this[i];
            throw new Exception("Не найдено локомотива с номером:" + number);
        }

        internal LocoList(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            reader.BaseStream.Seek(owner.Description.LocosBlockShift, SeekOrigin.Begin);

            AreaList = new List<Area>();
            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                AreaList.Add(new Area(reader, owner));

            cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                Add(new Loco(reader, owner));
        }
    }
}
