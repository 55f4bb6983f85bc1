/*
 * Contract for a lazy sequence of count random values between two bounds.
 */
using System.Collections.Generic;

namespace SolvaVex.Tools.Iterator.EnumeratorFactory
{
    internal interface IRandomEnumeratorFactory<T>
    {
        IEnumerable<T> CreateEnumerator(T minValue, T maxValue, int count);
    }
}
