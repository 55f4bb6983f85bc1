/*
 * Ends an iterator chain by calling a stored method through reflection. For each argument
 * combination it receives, it evaluates the collected arguments, calls the method on the stored
 * target and reports the result, the arguments and any exception to an optional callback. The
 * error flag decides whether a failure propagates or is only reported.
 */
namespace SolvaVex.Tools.Iterator.Invoke {

    #region Using directives

    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Reflection;
    using SolvaVex.Tools.Iterator.InvocationArgument;

    #endregion

    internal class ActionInvoke : Iterator {

        #region Fields

        private readonly Action<InvocationResult<Object>> _callback;

        private readonly MethodInfo _method;

        private readonly Object _target;

        private readonly Boolean _throwExceptionOnError;

        #endregion

        #region Constructors and Destructors

        public ActionInvoke(MethodInfo method, Object target, Action<InvocationResult<Object>> callback, Boolean throwExceptionOnError) {
            this._method = method;
            this._target = target;
            this._callback = callback;
            this._throwExceptionOnError = throwExceptionOnError;
        }

        #endregion

        #region Methods

        /// <summary>
        /// If evaluating a value throws, arguments stays null, so the callback can receive a null
        /// argument array. MethodInfo.Invoke wraps an exception from the called method in a
        /// TargetInvocationException. When the flag is set, that exception is rethrown before the
        /// callback runs.
        /// </summary>
        protected override internal void Iterate(ImmutableList<InvocationArgumentBase> argumentList) {
            Object[] arguments = null;
            Object result = null;
            Exception exception = null;

            try {
                arguments = argumentList.Select(argument => argument.GetValue()).ToArray();
                result = this._method.Invoke(this._target, arguments);
            }
            catch (Exception ex) {
                exception = ex;
                if (this._throwExceptionOnError) {
                    throw;
                }
            }
            if (this._callback != null) {
                // An exception thrown by the callback itself is swallowed unless the error flag is
                // set.
                try {
                    var invocationResult = new InvocationResult<Object>(result, arguments, exception);
                    this._callback.Invoke(invocationResult);
                }
                catch (Exception) {
                    if (this._throwExceptionOnError) {
                        throw;
                    }
                }
            }
        }

        #endregion

    }
}
