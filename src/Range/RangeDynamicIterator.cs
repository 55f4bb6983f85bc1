/*
 * Works like the fixed range stage, except that start, end and step are computed for each incoming
 * combination by functions that receive the values of all arguments so far. For example, with an
 * earlier argument of 3, a from of 1, a to returning twice the first argument and a step of 1, the
 * values run from 1 through 6. Each value is appended and passed down the chain.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using SolvaVex.Tools.Iterator.EnumeratorFactory;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Range
{
    internal class RangeDynamicIterator<T> : Iterator
    {
        private readonly Func<object[], T> _from;
        private readonly IRangeEnumeratorFactory<T> _rangeEnumeratorFactory;
        private readonly Func<object[], T> _step;
        private readonly Func<object[], T> _to;

        public RangeDynamicIterator(Func<object[], T> from, Func<object[], T> to, Func<object[], T> step,
            IRangeEnumeratorFactory<T> rangeEnumeratorFactory)
        {
            _from = from;
            _to = to;
            _step = step;
            _rangeEnumeratorFactory = rangeEnumeratorFactory;
        }

        protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
        {
            // Every earlier argument is evaluated here, so method-based arguments run their
            // delegates now and again when the final call evaluates them.
            var arguments = argumentList.Select(argument => argument.GetValue()).ToArray();
            var from = _from(arguments);
            var to = _to(arguments);
            var step = _step(arguments);
            var enumerator = _rangeEnumeratorFactory.CreateEnumerator(from, to, step);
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
