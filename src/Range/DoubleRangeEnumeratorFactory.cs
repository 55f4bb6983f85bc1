/*
 * Yields values from "from" up to and including "to" by repeated addition; for example, 0, 1, 0.5
 * gives 0, 0.5, 1. Accumulated rounding can shift the last value.
 */
using System.Collections.Generic;
using SolvaVex.Tools.Iterator.EnumeratorFactory;

namespace SolvaVex.Tools.Iterator.Range
{
    internal class DoubleRangeEnumeratorFactory : IRangeEnumeratorFactory<double>
    {
        public IEnumerable<double> CreateEnumerator(double from, double to, double step)
        {
            for (var i = from; i <= to; i += step)
            {
                yield return i;
            }
        }
    }
}
