/*
 * Walks the random values with Parallel.ForEach instead of a loop, so the branches for one
 * incoming list run concurrently and in no fixed order. Each branch builds its own list with
 * ImmutableList.Add, which leaves the shared argumentList untouched.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using SolvaVex.Tools.Iterator.EnumeratorFactory;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Random
{
    internal class RandomParallelIterator<T> : RandomIterator<T>
    {
        public RandomParallelIterator(T minValue, T maxValue, int count, IRandomEnumeratorFactory<T> randomEnumeratorFactory) : base(minValue, maxValue, count, randomEnumeratorFactory)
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
