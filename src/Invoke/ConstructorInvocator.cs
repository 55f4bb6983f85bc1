/*
 * Ends an iterator chain by constructing one T per argument combination and collecting the
 * instances. The incoming values are split: the leading ones go to the constructor, and the
 * trailing ones are assigned to the fields or properties in the member-initializer list, in list
 * order. Each successful instance is appended to a shared list under a spin lock, because parallel
 * iterators earlier in the chain can call Iterate from several threads at once. Each attempt is
 * also reported to an optional callback.
 */
namespace SolvaVex.Tools.Iterator.Invoke {

    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using SolvaVex.Tools.Iterator.InvocationArgument;

    #endregion

    internal class ConstructorInvocator<T> : Iterator {

        #region Fields

        private readonly Action<InvocationResult<T>> _callback;

        /// <summary>
        /// These members are set after construction and matched by position to the last arguments.
        /// The list is empty when only a constructor is used.
        /// </summary>
        private readonly List<MemberInfo> _memberInitializers;

        private readonly List<T> _result;

        private readonly Boolean _throwExceptionOnError;

        /// <summary>
        /// This field is not readonly because SpinLock is a mutable struct, and a readonly field
        /// would make Enter and Exit act on copies.
        /// </summary>
        private SpinLock _resultSpinLock;

        #endregion

        #region Constructors and Destructors

        public ConstructorInvocator(Action<InvocationResult<T>> callback, Boolean throwExceptionOnError) {
            this._callback = callback;
            this._throwExceptionOnError = throwExceptionOnError;
            this._result = new List<T>();
            this._resultSpinLock = new SpinLock();
            this._memberInitializers = new List<MemberInfo>();
        }

        public ConstructorInvocator(Action<InvocationResult<T>> callback, Boolean throwExceptionOnError, List<MemberInfo> memberInitializers) {
            this._callback = callback;
            this._throwExceptionOnError = throwExceptionOnError;
            this._result = new List<T>();
            this._resultSpinLock = new SpinLock();
            this._memberInitializers = memberInitializers;
        }

        #endregion

        #region Public Properties

        public List<T> Result {
            get { return this._result; }
        }

        #endregion

        #region Methods

        protected override internal void Iterate(ImmutableList<InvocationArgumentBase> argumentList) {
            Object[] arguments = null;
            Object result = null;
            Exception exception = null;

            try {
                arguments = argumentList.Select(argument => argument.GetValue()).ToArray();
                // Example: new Foo(1, 2) { A = 3 } gives arguments {1, 2, 3} and one member, so
                // constructorParameterCount is 2, the constructor receives {1, 2} and A is set
                // from arguments[2].
                Int32 constructorParameterCount = arguments.Length - this._memberInitializers.Count;
                Object[] constructorParameter = arguments.Take(constructorParameterCount).ToArray();
                // Activator chooses the constructor whose parameters match the runtime types of
                // the supplied values.
                result = Activator.CreateInstance(typeof(T), constructorParameter);
                for (Int32 i = 0; i < this._memberInitializers.Count; i++) {
                    Int32 offset = Math.Max(constructorParameterCount, 0);
                    Object parameter = arguments[i + offset];
                    if (this._memberInitializers[i] is FieldInfo) {
                        var field = (FieldInfo)this._memberInitializers[i];
                        field.SetValue(result, parameter);
                    }
                    if (this._memberInitializers[i] is PropertyInfo) {
                        var property = (PropertyInfo)this._memberInitializers[i];
                        property.SetValue(result, parameter);
                    }
                }
                var lockTaken = false;
                try {
                    this._resultSpinLock.Enter(ref lockTaken);
                    this.Result.Add((T)result);
                }
                finally {
                    if (lockTaken)
                        this._resultSpinLock.Exit();
                }
            }
            catch (Exception ex) {
                exception = ex;
                if (this._throwExceptionOnError) {
                    throw;
                }
            }
            if (this._callback != null) {
                try {
                    // On failure the callback gets default(T), even when an instance was already
                    // created and only a member assignment failed. Only instances built without
                    // error are added to Result.
                    var invocationResult = new InvocationResult<T>(exception == null ? (T)result : default(T), arguments, exception);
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
