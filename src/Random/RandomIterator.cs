/*
 * Draws a fresh batch of random values each time Iterate runs and sends one extended argument list
 * per value down the chain. With count 3, every incoming combination spawns three branches with
 * independently drawn values. The protected overload receives the generated sequence, so
 * subclasses can change only how it is walked.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using SolvaVex.Tools.Iterator.EnumeratorFactory;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Random
{
    internal class RandomIterator<T> : Iterator
    {
        private readonly int _count;
        private readonly T _maxValue;
        private readonly T _minValue;
        private readonly IRandomEnumeratorFactory<T> _randomEnumeratorFactory;

        public RandomIterator(T minValue, T maxValue, int count, IRandomEnumeratorFactory<T> randomEnumeratorFactory)
        {
            _minValue = minValue;
            _maxValue = maxValue;
            _count = count;
            _randomEnumeratorFactory = randomEnumeratorFactory;
        }

        protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
        {
            // Values are generated lazily, while the loop below walks them.
            var enumerator = _randomEnumeratorFactory.CreateEnumerator(_minValue, _maxValue, _count);
            Iterate(argumentList, enumerator);
        }

        protected virtual void Iterate(ImmutableList<InvocationArgumentBase> argumentList, IEnumerable<T> enumerator)
        {
            foreach (var value in enumerator)
            {
                this.CallNextIterator(argumentList.Add(new StaticValueInvocationArgument(value)));
            }
        }
    }
}
