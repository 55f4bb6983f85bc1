/*
 * Appends one fixed value as the next argument and passes the longer list on, so every combination
 * reaching this stage gets the same value here.
 */
using System.Collections.Immutable;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator
{
    internal class ConstantArgumentIterator : Iterator
    {
        private readonly object _value;

        public ConstantArgumentIterator(object value)
        {
            _value = value;
        }

        protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
        {
            CallNextIterator(argumentList.Add(new StaticValueInvocationArgument(_value)));
        }
    }
}
