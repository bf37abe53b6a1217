/*
 * One step point of a series: a value that holds from Time onward. The binary constructor reads
 * Value before Time, and the other constructor also takes the value before the time.
 */
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class ValueByTime
    {
        private RunReportInfo owner;

        /// <summary>
        /// Orders points by Time, returning negative, zero or positive for use with List.Sort.
        /// </summary>
        public static int Compare(ValueByTime vt1, ValueByTime vt2)
        {
            return vt1.Time - vt2.Time;
        }

        public int Value { get; private set; }
        public int Time { get; private set; }
        
        internal ValueByTime(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            Value = reader.ReadInt32();
            Time = reader.ReadInt32();
        }

        public ValueByTime(RunReportInfo owner, int value, int time)
        {
            this.owner = owner;
            Value = value;
            Time = time;
        }

        public override string ToString()
        {
            return string.Format("Время: {0}  Значение: {1}",Time, Value);
        }
    }
}
