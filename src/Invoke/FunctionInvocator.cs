/*
 * Ends a chain by evaluating the accumulated arguments, invoking a reflected method with them on
 * the stored target, and collecting each return value cast to T in Result. An optional callback is
 * told about every attempt. The throwExceptionOnError flag decides whether a failure in argument
 * evaluation, the call, the cast or the callback propagates, skipping the callback, or is
 * swallowed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Threading;
using SolvaVex.Tools.Iterator.InvocationArgument;

namespace SolvaVex.Tools.Iterator.Invoke
{
    internal class FunctionInvocator<T> : Iterator
    {
        private readonly Action<InvocationResult<T>> _callback;
        private readonly MethodInfo _method;
        private readonly List<T> _result;
        private readonly object _target;
        private readonly bool _throwExceptionOnError;
        /// <summary>
        /// SpinLock is a struct, so this field must stay non-readonly; otherwise Enter and Exit
        /// would act on copies. It serializes Add when parallel stages call Iterate concurrently.
        /// </summary>
        private SpinLock _resultSpinLock;

        public FunctionInvocator(MethodInfo method, object target, Action<InvocationResult<T>> callback, bool throwExceptionOnError)
        {
            _method = method;
            _target = target;
            _callback = callback;
            _throwExceptionOnError = throwExceptionOnError;
            _result = new List<T>();
            _resultSpinLock = new SpinLock();
        }

        public List<T> Result => _result;

        protected internal override void Iterate(ImmutableList<InvocationArgumentBase> argumentList)
        {
            // Declared outside the try so the callback can report what was gathered; arguments
            // stays null if any GetValue threw.
            object[] arguments = null;
            object value = null;
            Exception exception = null;
            try
            {
                arguments = argumentList.Select(argument => argument.GetValue()).ToArray();
                value = _method.Invoke(_target, arguments);
                var lockTaken = false;
                try
                {
                    _resultSpinLock.Enter(ref lockTaken);
                    Result.Add((T)value);
                }
                finally
                {
                    if (lockTaken) _resultSpinLock.Exit();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                if (_throwExceptionOnError)
                {
                    throw;
                }
            }
            if (_callback != null)
            {
                try
                {
                    // A failed attempt reports default(T), such as 0 for int, together with its
                    // exception.
                    var result = new InvocationResult<T>(exception == null ? (T)value : default(T), arguments, exception);
                    _callback(result);
                }
                catch (Exception)
                {
                    if (_throwExceptionOnError)
                    {
                        throw;
                    }
                }
            }
        }
    }
}
