/*
 * Yields count random ints lazily, each at least minValue and below maxValue. For example, bounds
 * 1 and 4 give only 1, 2 or 3, and a count of 0 yields nothing.
 */
using System;
using System.Collections.Generic;
using SolvaVex.Tools.Iterator.EnumeratorFactory;

namespace SolvaVex.Tools.Iterator.Random
{
    internal class IntRandomEnumeratorFactory : IRandomEnumeratorFactory<int>
    {
        public IEnumerable<int> CreateEnumerator(int minValue, int maxValue, int count)
        {
            var generator = new System.Random();

            for (var i = 0; i < count; i++)
            {
                yield return generator.Next(minValue, maxValue);
            }
        }
    }
}
