/*
 * Holds one element's value history as a time-sorted list of step points, plus per-index point
 * series and the protocol event lines that refer to the element. The binary constructor reads the
 * header and points; BuList then attaches index series and calls CreateIfNotExist for each index
 * time, and ProtocolEventLine later appends event lines while the protocol is read. GetLastValue,
 * GetValue and GetMaxValue pick a series the same way: IndexNumber -1 means the element's own
 * points, any other number the matching index, or an empty series if none matches. A point's value
 * holds from its time until the next point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class Bu : List<ValueByTime>
    {
        private RunReportInfo owner;

        public int Number { get; set; }
        public int Size { get; set; }
        public bool IsPartial { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Filled by BuList only for bunkers; for fixators it stays empty.
        /// </summary>
        public IndexList IndexList { get; set; }
        /// <summary>
        /// Appended to by the ProtocolEventLine constructor when a line's code and element number
        /// point to this element.
        /// </summary>
        public List<ProtocolEventLine> EventLineList { get; set; }

        /// <summary>
        /// Returns the value of the last point strictly before EndMinute, or 0 if there is none.
        /// With points at time 5 (value 3) and time 10 (value 7), GetLastValue(10) gives 3 because
        /// the point at 10 is excluded.
        /// </summary>
        public int GetLastValue(int EndMinute, int IndexNumber = -1)
        {
            List<ValueByTime> pet;
            if (IndexNumber != -1)
                pet = IndexList.GetByNumber(IndexNumber);
            else
                pet = this;

            if (pet.Count > 0)
            {
                int res = 0;
                foreach (ValueByTime vbt in pet)
                {
                    if (vbt.Time >= EndMinute)
                        break;
                    res = vbt.Value;
                }
                return res;
            }
            return 0;

        }

        /// <summary>
        /// Returns the value of the last point at or before Time, or 0 before the first point. With
        /// the same points as above, GetValue(10) gives 7 and GetValue(4) gives 0.
        /// </summary>
        public int GetValue(int Time, int IndexNumber = -1)
        {
            List<ValueByTime> pet;
            if (IndexNumber != -1)
                pet = IndexList.GetByNumber(IndexNumber);
            else
                pet = this;


            int res = 0;
            for(int i=0; i<pet.Count; i++)
            {
                if (pet[i].Time > Time)
                    break;
                res = pet[i].Value;
            }
            return res;
        }

        /// <summary>
        /// The running maximum starts at 0, so an empty series or one with only negative values
        /// gives 0.
        /// </summary>
        public int GetMaxValue(int IndexNumber = -1)
        {
            List<ValueByTime> pet;
            if (IndexNumber != -1)
                pet = IndexList.GetByNumber(IndexNumber);
            else
                pet = this;


            int res = 0;
            foreach (ValueByTime vbt in pet)
                res = Math.Max(res, vbt.Value);
            return res;
        }

        /// <summary>
        /// Sums the rises within the range from BeginTime up to but not including EndTime and
        /// returns their number through Count.
        /// </summary>
        public int GetPlusSumm(int BeginTime, int EndTime, int IndexNumber, ref int Count)
        {
            int Summ = 0;
            Count = 0;
            // Value in force at BeginTime - 1, so the first point inside the range is compared
            // with what held just before it.
            int Now = GetValue(BeginTime - 1, IndexNumber);

            // For the whole element the sum comes from event lines, not points: the positive
            // Action of each line that IsBuChangeCode accepts and whose Start is in the range.
            if (IndexNumber == -1)
            {
                for (int i = 0; i < this.EventLineList.Count; i++)
                {
                    if (ProtocolEventLineCode.IsBuChangeCode(EventLineList[i].Code))
                    {
                        if (EventLineList[i].Start >= BeginTime && EventLineList[i].Start < EndTime)
                        {
                            if (EventLineList[i].Action > 0)
                            {
                                Summ += EventLineList[i].Action;
                                ++Count;
                            }
                        }
                    }
                }
                return Summ;
            }

            List<ValueByTime> pet = IndexList.GetByNumber(IndexNumber);

            // Each in-range point is compared with the previous one. Starting from 4, points 6, 5
            // and 9 give +2, -1 and +4, so Summ is 6 and Count is 2. An index number with no match
            // gives an empty series and 0.
            for (int i = 0; i < pet.Count; i++)
            {
                if (pet[i].Time >= BeginTime && pet[i].Time < EndTime)
                {
                    int diff = pet[i].Value - Now;
                    Now = pet[i].Value;
                    if (diff > 0)
                    {
                        Summ += diff;
                        ++Count;
                    }
                }
            }
            return Summ;
        }

        /// <summary>
        /// Mirror of GetPlusSumm that sums the size of the falls. In the same example it returns 1
        /// with Count 1.
        /// </summary>
        public int GetMinusSumm(int BeginTime, int EndTime, int IndexNumber, ref int Count)
        {
            int Summ = 0;
            Count = 0;
            int Now = GetValue(BeginTime - 1, IndexNumber);

            if (IndexNumber == -1)
            {
                for (int i = 0; i < this.EventLineList.Count; i++)
                {
                    if (ProtocolEventLineCode.IsBuChangeCode(EventLineList[i].Code))
                    {
                        if (EventLineList[i].Start >= BeginTime && EventLineList[i].Start < EndTime)
                        {
                            if (EventLineList[i].Action < 0)
                            {
                                Summ += Math.Abs(EventLineList[i].Action);
                                ++Count;
                            }
                        }
                    }
                }
                return Summ;

            }

            List<ValueByTime> pet = IndexList.GetByNumber(IndexNumber);

            for (int i = 0; i < pet.Count; i++)
            {
                if (pet[i].Time >= BeginTime && pet[i].Time < EndTime)
                {
                    int diff = pet[i].Value - Now;
                    Now = pet[i].Value;
                    if (diff < 0)
                    {
                        Summ += Math.Abs(diff);
                        ++Count;
                    }
                }
            }
            return Summ;
        }

        /// <summary>
        /// Expands the element's own points into one value per minute from 0 to maxTime - 1,
        /// carrying the last value forward. Points at time 2 (value 5) and time 4 (value 8) with
        /// maxTime 6 give 0, 0, 5, 5, 8, 8.
        /// </summary>
        public int[] GetValuesByTime(int maxTime)
        {
            int[] res = new int[maxTime];
            int value = 0;
            int pos = 0;
            for (int time = 0; time < maxTime; time++)
            {
                // All points at the current minute are applied in list order, so the last of them
                // wins.
                while (pos < Count && this[pos].Time == time)
                {
                    value = this[pos].Value;
                    pos++;
                }
                res[time] = value;
            }
            return res;
        }

        /// <summary>
        /// Reads the number, size, partial flag and name, then the value points, and sorts the
        /// points by time so the time lookups above can stop early; points of the same time keep
        /// their recorded order.
        /// </summary>
        public Bu(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            Number = reader.ReadInt32();
            Size = reader.ReadInt32();
            IsPartial = reader.ReadBoolean();
            int len = reader.ReadInt16();
            Name = AdditionalString.CharArrayToString(reader.ReadChars(len));

            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                Add(new ValueByTime(reader, owner));
            List<ValueByTime> sorted = this.OrderBy(vbt => vbt.Time).ToList();
            Clear();
            AddRange(sorted);
            EventLineList = new List<ProtocolEventLine>();
            IndexList = new IndexList();
        }

        /// <summary>
        /// Makes sure a point exists at exactly this time without changing any GetValue result. A
        /// missing point takes the value of the last earlier point, or 0 if there is none. With
        /// points at time 5 (value 3) and time 10 (value 7), time 8 inserts a point with value 3
        /// between them.
        /// </summary>
        public void CreateIfNotExist(int time)
        {
            int last = 0;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Time < time)
                    last = this[i].Value;
                else if (this[i].Time == time)
                    return;
                else
                {
                    // Inserting before the first later point keeps the list sorted by time.
                    Insert(i, new ValueByTime(owner, last, time));
                    return;
                }
            }
            // Reached when the list is empty or every point is earlier than time.
            Add(new ValueByTime(owner, last, time));
        }

        /// <summary>
        /// Creates an empty element with no owner; Name stays null.
        /// </summary>
        public Bu()
        {
            Number = 0;
            Size = 0;
            IsPartial = false;
            IndexList = new IndexList();
            EventLineList = new List<ProtocolEventLine>();
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1} = {2}", Number, Name, Size);
        }
    }
}
