/*
 * Walks the fixed range with Parallel.ForEach instead of a loop, so the branches for one incoming
 * list run concurrently and in no fixed order. Each branch gets its own list from
 * ImmutableList.Add, leaving the shared argumentList unchanged.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using SolvaVex.Tools.Iterator.EnumeratorFactory;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Range
{
    internal class RangeParallelIterator<T> : RangeIterator<T>
    {
        public RangeParallelIterator(T from, T to, T step, IRangeEnumeratorFactory<T> rangeEnumeratorFactory) : base(from, to, step, rangeEnumeratorFactory)
        {
        }

        protected override void Iterate(ImmutableList<InvocationArgumentBase> argumentList, IEnumerable<T> enumerator)
        {
            Parallel.ForEach(enumerator, value =>
            {
                this.CallNextIterator(argumentList.Add(new StaticValueInvocationArgument(value)));
            });
        }
    }
}
