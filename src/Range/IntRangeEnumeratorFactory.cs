/*
 * Yields ints from "from" through "to" inclusive; for example, 1, 5, 2 gives 1, 3, 5. A start
 * above the end yields nothing.
 */
using System.Collections.Generic;
using SolvaVex.Tools.Iterator.EnumeratorFactory;

namespace SolvaVex.Tools.Iterator.Range
{
    internal class IntRangeEnumeratorFactory : IRangeEnumeratorFactory<int>
    {
        public IEnumerable<int> CreateEnumerator(int from, int to, int step)
        {
            for (var i = from; i <= to; i += step)
            {
                yield return i;
            }
        }
    }
}
