/*
 * Feeds each element of an enumerable down the chain through Parallel.ForEach, so branches run
 * concurrently in no fixed order and later stages may be entered from several threads at once.
 * ImmutableList.Add gives each branch its own list and leaves the shared argumentList untouched.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Enumerator
{
   internal class EnumeratorParallelIterator : Iterator
   {
      private readonly IEnumerable _enumerable;

      public EnumeratorParallelIterator(IEnumerable enumerable)
      {
         _enumerable = enumerable;
      }

      protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
      {
         Parallel.ForEach(_enumerable.Cast<object>(), value =>
         {
            this.CallNextIterator(argumentList.Add(new StaticValueInvocationArgument(value)));
         });
      }
   }
}
