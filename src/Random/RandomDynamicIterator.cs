/*
 * Produces a random argument whose bounds and count depend on earlier arguments. On each call it
 * evaluates the argument values collected so far and feeds them to the min, max and count
 * delegates. It then appends each generated value to the list and hands that list to the next
 * iterator.
 */
namespace SolvaVex.Tools.Iterator.Random {

    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using SolvaVex.Tools.Iterator.EnumeratorFactory;
    using SolvaVex.Tools.Iterator.InvocationArgument;

    #endregion

    internal class RandomDynamicIterator<T> : Iterator {

        #region Fields

        private readonly Func<Object[], Int32> _count;

        private readonly Func<Object[], T> _maxValue;

        private readonly Func<Object[], T> _minValue;

        private readonly IRandomEnumeratorFactory<T> _randomEnumeratorFactory;

        #endregion

        #region Constructors and Destructors

        public RandomDynamicIterator(Func<Object[], T> minValue, Func<Object[], T> maxValue, Func<Object[], Int32> count, IRandomEnumeratorFactory<T> randomEnumeratorFactory) {
            this._minValue = minValue;
            this._maxValue = maxValue;
            this._count = count;
            this._randomEnumeratorFactory = randomEnumeratorFactory;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Example: if an earlier iterator supplied 5, arguments is {5}, and a max delegate args
        /// =&gt; (int)args[0] yields 5 for this pass.
        /// </summary>
        protected override internal void Iterate(ImmutableList<InvocationArgumentBase> argumentList) {
            var arguments = argumentList.Select(argument => argument.GetValue()).ToArray();
            T minValue = this._minValue(arguments);
            T maxValue = this._maxValue(arguments);
            Int32 count = this._count(arguments);

            IEnumerable<T> enumerator = this._randomEnumeratorFactory.CreateEnumerator(minValue, maxValue, count);
            this.Iterate(argumentList, enumerator);
        }

        /// <summary>
        /// ImmutableList.Add returns a new list, so each generated value gets its own argument list
        /// and the incoming list stays unchanged for the next value. The parallel subclass relies
        /// on this.
        /// </summary>
        protected virtual void Iterate(ImmutableList<InvocationArgumentBase> argumentList, IEnumerable<T> enumerator) {
            foreach (T value in enumerator) {
                this.CallNextIterator(argumentList.Add(new StaticValueInvocationArgument(value)));
            }
        }

        #endregion

    }
}
