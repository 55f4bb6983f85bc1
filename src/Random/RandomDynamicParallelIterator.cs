/*
 * Runs the rest of the chain for each generated random value in parallel, reusing the base class's
 * bound and count evaluation.
 */
namespace SolvaVex.Tools.Iterator.Random {

    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Threading.Tasks;
    using SolvaVex.Tools.Iterator.EnumeratorFactory;
    using SolvaVex.Tools.Iterator.InvocationArgument;

    #endregion

    internal class RandomDynamicParallelIterator<T> : RandomDynamicIterator<T> {

        #region Constructors and Destructors

        public RandomDynamicParallelIterator(Func<Object[], T> minValue, Func<Object[], T> maxValue, Func<Object[], Int32> count, IRandomEnumeratorFactory<T> randomEnumeratorFactory) : base(minValue, maxValue, count, randomEnumeratorFactory) {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Values reach the next iterator in no fixed order and on several threads, so everything
        /// later in the chain must handle concurrent calls. Each task gets its own list from Add.
        /// </summary>
        protected override void Iterate(ImmutableList<InvocationArgumentBase> argumentList, IEnumerable<T> enumerator) {
            Parallel.ForEach(enumerator, value => {
                this.CallNextIterator(argumentList.Add(new StaticValueInvocationArgument(value)));
            });
        }

        #endregion

    }
}
