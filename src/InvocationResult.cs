/*
 * Records one invocation: its return value, the argument values used and any exception. When
 * Exception is set, Value holds default(T).
 */
using System;

namespace SolvaVex.Tools.Iterator
{
    public class InvocationResult<T>
    {
        public InvocationResult(T value, object[] arguments, Exception exception)
        {
            Exception = exception;
            Arguments = arguments;
            Value = value;
        }

        public T Value { get; private set; }

        public object[] Arguments { get; private set; }

        public Exception Exception { get; private set; }
    }
}
