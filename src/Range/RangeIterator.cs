/*
 * Emits the same fixed range for every incoming combination, appending each value as the next
 * argument and passing the longer list on. For example, from 1, to 5, step 2 under an incoming
 * list of one argument produces three lists of two arguments, ending in 1, 3 and 5. The protected
 * overload receives the sequence, so subclasses replace only the walk.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using SolvaVex.Tools.Iterator.EnumeratorFactory;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Range
{
   internal class RangeIterator<T> : Iterator
   {
      private readonly T _from;
      private readonly IRangeEnumeratorFactory<T> _rangeEnumeratorFactory;
      private readonly T _step;
      private readonly T _to;

      public RangeIterator(T from, T to, T step, IRangeEnumeratorFactory<T> rangeEnumeratorFactory)
      {
         _from = from;
         _to = to;
         _step = step;
         _rangeEnumeratorFactory = rangeEnumeratorFactory;
      }

      protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
      {
         var enumerator = _rangeEnumeratorFactory.CreateEnumerator(_from, _to, _step);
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
