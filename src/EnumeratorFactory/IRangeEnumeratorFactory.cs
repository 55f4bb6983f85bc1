/*
 * Contract for a sequence running from a start to an end by a step.
 */
using System.Collections.Generic;

namespace SolvaVex.Tools.Iterator.EnumeratorFactory
{
    internal interface IRangeEnumeratorFactory<T>
    {
        IEnumerable<T> CreateEnumerator(T from, T to, T step);
    }
}
