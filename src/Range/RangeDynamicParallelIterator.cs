/*
 * Walks the dynamically computed range with Parallel.ForEach instead of a loop, so the branches
 * for one incoming list run concurrently and in no fixed order. Each branch gets its own list from
 * ImmutableList.Add, and the shared argumentList is never changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using SolvaVex.Tools.Iterator.EnumeratorFactory;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Range
{
    internal class RangeDynamicParallelIterator<T> : RangeDynamicIterator<T>
    {
        public RangeDynamicParallelIterator(Func<object[], T> from, Func<object[], T> to, Func<object[], T> step, IRangeEnumeratorFactory<T> rangeEnumeratorFactory) : base(from, to, step, rangeEnumeratorFactory)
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
