/*
 * Appends an argument computed from an expression. The expression is compiled once into a
 * parameterless delegate, and each combination gets a MethodInvocationArgument, so the value is
 * recomputed whenever a later stage reads it.
 */
using System;
using System.Collections.Immutable;
using System.Linq.Expressions;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator
{
    internal class MethodArgumentIterator : Iterator
    {
        private readonly Delegate _function;

        public MethodArgumentIterator(Expression expression)
        {
            var lambdaExpression = Expression.Lambda(expression);
            _function = lambdaExpression.Compile();
        }

        protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
        {
            CallNextIterator(argumentList.Add(new MethodInvocationArgument(_function)));
        }
    }
}
