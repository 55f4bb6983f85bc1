/*
 * Walks an enumerable in order and, for each element, appends it as the next argument and passes
 * the longer list down the chain, giving one branch per element.
 */
using System.Collections;
using System.Collections.Immutable;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Enumerator
{
   internal class EnumeratorIterator : Iterator
   {
      private readonly IEnumerable _enumerable;

      public EnumeratorIterator(IEnumerable enumerable)
      {
         _enumerable = enumerable;
      }

      protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
      {
         // An empty sequence passes nothing further, which ends this branch.
         foreach (var value in _enumerable)
         {
            this.CallNextIterator(argumentList.Add(new StaticValueInvocationArgument(value)));
         }
      }
   }
}
