/*
 * Starts a chain. Execute supplies an empty argument list, and Iterate forwards it unchanged, so
 * the first real stage begins with zero arguments.
 */
using System.Collections.Immutable;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator
{
    internal class Executor : Iterator
    {
        protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
        {
            CallNextIterator(argumentList);
        }

        public void Execute()
        {
            this.Iterate(ImmutableList.Create<InvocationArgumentBase>());
        }
    }
}
