/*
 * Lists the indexes of one element and looks them up by index number through a dictionary built on
 * demand.
 */
using System;
using System.Collections.Generic;

namespace CyveniaIRW4Loader
{
    public sealed class IndexList : List<Index>
    {
        Dictionary<int, Index> byNumberDictionary = null;
        Index blankIndex = new Index();

        private void SetByNumberDictionary()
        {
            byNumberDictionary = new Dictionary<int, Index>();
            foreach (Index idx in this)
                byNumberDictionary[idx.Number] = idx;
        }

        public Index GetByNumber(int number)
        {
            // The dictionary is rebuilt when its entry count differs from Count, for example after
            // an Add. When numbers repeat, the last index with that number is kept.
            if (byNumberDictionary == null || byNumberDictionary.Count != Count)
                SetByNumberDictionary();
            if (byNumberDictionary.ContainsKey(number))
                return byNumberDictionary[number];
            // A missing number returns one shared empty index rather than null, so callers see
            // Count 0.
            return blankIndex;
        }

        internal IndexList()
        {
        }
    }
}
