/*
 * Holds a compiled parameterless delegate and reruns it on every GetValue call. DynamicInvoke
 * wraps any exception the delegate throws in TargetInvocationException.
 */
using System;

namespace SolvaVex.Tools.Iterator.InvocationArgument
{
    internal class MethodInvocationArgument : InvocationArgumentBase
    {
        private readonly Delegate _function;

        public MethodInvocationArgument(Delegate function)
        {
            _function = function;
        }

        public override object GetValue()
        {
            return _function.DynamicInvoke();
        }
    }
}
