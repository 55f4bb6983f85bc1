/*
 * Yields count random doubles lazily by scaling a draw from [0, 1) onto the span above minValue.
 * For example, minValue 2, maxValue 5 and a draw of 0.5 give 0.5 × 3 + 2 = 3.5.
 */
using System;
using System.Collections.Generic;
using SolvaVex.Tools.Iterator.EnumeratorFactory;

namespace SolvaVex.Tools.Iterator.Random
{
    internal class DoubleRandomEnumeratorFactory : IRandomEnumeratorFactory<double>
    {
        public IEnumerable<double> CreateEnumerator(double minValue, double maxValue, int count)
        {
            var generator = new System.Random();

            for (var i = 0; i < count; i++)
            {
                yield return generator.NextDouble() * (maxValue - minValue) + minValue;
            }
        }
    }
}
