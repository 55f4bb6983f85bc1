/*
 * Builds and runs a chain of iterators from a lambda expression. Execute inspects the lambda body,
 * turns each argument expression into an iterator with CreateIterator, links those iterators
 * behind an Executor, and ends the chain with an invocator that performs the call. Each iterator
 * supplies values for its own argument and passes a growing immutable argument list to the next
 * one, so the final invocator runs once per combination of values. The static Range, Random and
 * Enumerator methods only mark arguments inside the expression tree, and calling them directly
 * throws.
 */
namespace SolvaVex.Tools.Iterator {
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq.Expressions;
    using Enumerator;
    using InvocationArgument;
    using Invoke;
    using Random;
    using Range;
    using EnumeratorFactory;

    public abstract class Iterator {

        #region Fields

        /// <summary>
        /// This is the next link in the chain. It is set while the chain is built and read by
        /// CallNextIterator.
        /// </summary>
        private Iterator _nextIterator;

        #endregion

        #region Methods
        /// <summary>
        /// The previous link calls this with the arguments gathered so far. Argument iterators
        /// append their own value and call CallNextIterator; the invocator at the end of the chain
        /// consumes the list.
        /// </summary>
        protected abstract internal void Iterate(ImmutableList<InvocationArgumentBase> argumentList);


        /// <summary>
        /// These marker methods are recognised by CreateIterator only as nodes inside an expression
        /// tree, by declaring type and name, so their bodies throw if they actually run. The Func
        /// overloads select the dynamic iterator types instead of the fixed-value ones.
        /// </summary>
        public static int Range(int from, int to, int step) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int RangeParallel(int from, int to, int step) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int Range(int from, int to) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int Range(Func<Object[], int> fromExpression, Func<Object[], int> toExpression) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int Range(Func<Object[], int> fromExpression, Func<Object[], int> toExpression, Func<Object[], int> stepExpression) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int RangeParallel(Func<Object[], int> fromExpression, Func<object[], int> toExpression) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int RangeParallel(Func<Object[], int> fromExpression, Func<object[], int> toExpression, Func<object[], int> stepExpression) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int RangeParallel(int from, int to) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        /// <summary>
        /// The double overloads are routed by return type to the double enumerator factories.
        /// </summary>
        public static double Range(double from, double to, double step) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double RangeParallel(double from, double to, double step) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double Range(double from, double to) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double Range(Func<Object[], double> fromExpression, Func<object[], double> toExpression) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }
        public static double Range(Func<Object[], double> fromExpression, Func<object[], double> toExpression, Func<object[], double> stepExpression) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double RangeParallel(Func<Object[], double> fromExpression, Func<object[], double> toExpression) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double RangeParallel(Func<Object[], double> fromExpression, Func<object[], double> toExpression, Func<object[], double> stepExpression) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double RangeParallel(double from, double to) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        /// <summary>
        /// Random takes a minimum, a maximum and a count of values. In the Func overloads the count
        /// is also a Func, which matches what CreateRandomIterator reads from the third argument.
        /// </summary>
        public static int Random(int minValue, int maxValue, int count) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int RandomParallel(int minValue, int maxValue, int count) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int Random(Func<object[], int> minValue, Func<object[], int> maxValue, Func<object[], int> count) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static int RandomParallel(Func<object[], int> minValue, Func<object[], int> maxValue, Func<object[], int> count) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double Random(double minValue, double maxValue, int count) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double RandomParallel(double minValue, double maxValue, int count) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double Random(Func<object[], double> minValue, Func<object[], double> maxValue, Func<object[], int> count) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static double RandomParallel(Func<object[], double> minValue, Func<object[], double> maxValue, Func<object[], int> count) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        /// <summary>
        /// Enumerator and EnumeratorParallel are matched by name alone, and their argument is
        /// evaluated once, when the chain is built.
        /// </summary>
        public static T Enumerator<T>(IEnumerable<T> enumerable) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }

        public static T EnumeratorParallel<T>(IEnumerable<T> enumerable) {
            throw new InvalidOperationException("Iterator definition is not allowed outside iterator execution");
        }



        /// <summary>
        /// Only a method-call body is accepted, and a static method yields a null target. The
        /// callback comes before the error flag here, the reverse of Execute&lt;T&gt;.
        /// </summary>
        public static void Execute(Expression<Action> expression, Action<InvocationResult<object>> callbackAction = null, bool throwExceptionOnError = true) {
            var callExpression = expression.Body as MethodCallExpression;
            if (callExpression != null) {
                var target = GetTarget(callExpression);
                var invokeIterator = new ActionInvoke(callExpression.Method, target, callbackAction, throwExceptionOnError);
                Execute(callExpression.Arguments, invokeIterator);
            }
            else {
                throw new NotImplementedException("Expression is not supported");
            }
        }

        /// <summary>
        /// Links the Executor, then the argument iterators in argument order, then invokeIterator,
        /// and starts the chain from the executor. With no arguments the executor links straight to
        /// the invocator. The lazy Select runs during the foreach, so each Enumerator, Range and
        /// Random argument is evaluated once, before executor.Execute starts iterating.
        /// </summary>
        private static void Execute(IEnumerable<Expression> arguments, Iterator invokeIterator) {
            var executor = new Executor();
            Iterator currentIterator = executor;
            var iteratorList = arguments.Select(CreateIterator);
            foreach (Iterator iterator in iteratorList) {
                currentIterator.SetNextIterator(iterator);
                currentIterator = iterator;
            }
            if (currentIterator != null)
                currentIterator.SetNextIterator(invokeIterator);
            executor.Execute();
        }

        /// <summary>
        /// Resolves the instance for an instance-method call. A constant is used directly, and a
        /// member access, such as a captured local or a field, is compiled and evaluated once. Any
        /// other shape, including a static call whose Object is null, gives null.
        /// </summary>
        private static Object GetTarget(MethodCallExpression callExpression) {
            Object target = null;
            var targetConstant = callExpression.Object as ConstantExpression;
            if (targetConstant != null) {
                target = targetConstant.Value;
            }
            else {
                var targetMemberExpression = callExpression.Object as MemberExpression;
                if (targetMemberExpression != null) {
                    var convert = Expression.Convert(targetMemberExpression, typeof(object));
                    var lambda = Expression.Lambda<Func<object>>(convert);
                    Func<object> compiledTarget = lambda.Compile();
                    target = compiledTarget();

                }
            }
            return target;
        }

        /// <summary>
        /// Tries the body shapes in turn: a method call, a constructor, then a constructor with
        /// member initializers. Any other body throws NotImplementedException. The returned list is
        /// the invocator's Result after the whole chain has finished.
        /// </summary>
        public static IList<T> Execute<T>(Expression<Func<T>> expression, Boolean throwExceptionOnError = true, Action<InvocationResult<T>> callbackAction = null) {
            var callExpression = expression.Body as MethodCallExpression;
            if (callExpression != null) {
                var target = GetTarget(callExpression);
                var invokeIterator = new FunctionInvocator<T>(callExpression.Method, target, callbackAction, throwExceptionOnError);
                Execute(callExpression.Arguments, invokeIterator);
                return invokeIterator.Result;
            }

            var constructExpression = expression.Body as NewExpression;
            if (constructExpression != null) {
                var invocationIterator = new ConstructorInvocator<T>(callbackAction, throwExceptionOnError);
                Execute(constructExpression.Arguments, invocationIterator);
                return invocationIterator.Result;
            }

            var memberInitializer = expression.Body as MemberInitExpression;
            if (memberInitializer != null) {
                // The constructor arguments are followed by the binding expressions, so the chain
                // supplies values in that order and ConstructorInvocator can split them by the
                // member count. Each binding must be a plain assignment, or the MemberAssignment
                // cast throws.
                var invocationIterator = new ConstructorInvocator<T>(callbackAction, throwExceptionOnError, memberInitializer.Bindings.Select(binding => binding.Member).ToList());
                Execute(memberInitializer.NewExpression.Arguments.Concat(memberInitializer.Bindings.Select(binding => ((MemberAssignment)binding).Expression)), invocationIterator);
                return invocationIterator.Result;
            }
            throw new NotImplementedException("Expression is not supported");
        }

        /// <summary>
        /// Must be called before the chain runs, because CallNextIterator uses the stored link
        /// directly.
        /// </summary>
        public void SetNextIterator(Iterator nextIterator) {
            this._nextIterator = nextIterator;
        }

        protected internal void CallNextIterator(ImmutableList<InvocationArgumentBase> argumentList) {
            this._nextIterator.Iterate(argumentList);
        }

        /// <summary>
        /// Maps one argument expression to the iterator that produces its values. A Convert node,
        /// such as boxing an int to an object parameter, is stripped before matching, but
        /// MethodArgumentIterator receives the unstripped expression. A Range or Random marker
        /// whose return type or first-argument type matches no case falls through to
        /// MethodArgumentIterator, as does every other expression except a constant.
        /// </summary>
        public static Iterator CreateIterator(Expression expression) {
            var originalExpression = expression;
            if (expression.NodeType == ExpressionType.Convert) {
                var convertExpression = (UnaryExpression)expression;
                expression = convertExpression.Operand;
            }
            if (IsIterationArgument(expression)) {
                var callExpression = expression as MethodCallExpression;
                if (callExpression != null) {
                    if (callExpression.Method.Name == "Enumerator") {
                        Expression enumeratorArgumentExpression = callExpression.Arguments[0];
                        var enumerable = GetArgumentValue<IEnumerable>(enumeratorArgumentExpression);
                        return new EnumeratorIterator(enumerable);
                    }
                    if (callExpression.Method.Name == "EnumeratorParallel") {
                        Expression enumeratorArgumentExpression = callExpression.Arguments[0];
                        var enumerable = GetArgumentValue<IEnumerable>(enumeratorArgumentExpression);
                        return new EnumeratorParallelIterator(enumerable);
                    }
                    // Example: Range(0, 10) returns int and its first argument is int, so this
                    // creates RangeIterator<int> with from 0, to 10 and the default step 1.
                    if (callExpression.Method.Name == "Range") {
                        var returnType = callExpression.Method.ReturnType;
                        Type standardIteratorType = typeof(RangeIterator<>);
                        Type dynamicIteratorType = typeof(RangeDynamicIterator<>);
                        var rangeIterator = CreateRangeIterator(returnType, callExpression, standardIteratorType, dynamicIteratorType);
                        if (rangeIterator != null)
                            return rangeIterator;
                    }

                    if (callExpression.Method.Name == "RangeParallel") {
                        var returnType = callExpression.Method.ReturnType;
                        Type standardIteratorType = typeof(RangeParallelIterator<>);
                        Type dynamicIteratorType = typeof(RangeDynamicParallelIterator<>);
                        var rangeIterator = CreateRangeIterator(returnType, callExpression, standardIteratorType, dynamicIteratorType);
                        if (rangeIterator != null)
                            return rangeIterator;
                    }

                    if (callExpression.Method.Name == "Random") {
                        var returnType = callExpression.Method.ReturnType;
                        Type standardIteratorType = typeof(RandomIterator<>);
                        Type dynamicIteratorType = typeof(RandomDynamicIterator<>);
                        var randomIterator = CreateRandomIterator(returnType, callExpression, standardIteratorType, dynamicIteratorType);
                        if (randomIterator != null)
                            return randomIterator;
                    }

                    if (callExpression.Method.Name == "RandomParallel") {
                        var returnType = callExpression.Method.ReturnType;
                        Type standardIteratorType = typeof(RandomParallelIterator<>);
                        Type dynamicIteratorType = typeof(RandomDynamicParallelIterator<>);
                        var randomIterator = CreateRandomIterator(returnType, callExpression, standardIteratorType, dynamicIteratorType);
                        if (randomIterator != null)
                            return randomIterator;
                    }
                }
            }
            else {
                // A constant's value is captured once, when the chain is built.
                var constantExpression = expression as ConstantExpression;
                if (constantExpression != null) {
                    return new ConstantArgumentIterator(constantExpression.Value);
                }
            }
            return new MethodArgumentIterator(originalExpression);
        }

        /// <summary>
        /// Chooses the enumerator factory from the marker's return type. Only int and double are
        /// handled; any other type gives null.
        /// </summary>
        public static Iterator CreateRandomIterator(Type returnType, MethodCallExpression callExpression, Type standardIteratorType, Type dynamicIteratorType) {
            if (returnType == typeof(int)) {
                return CreateRandomIterator(callExpression, new IntRandomEnumeratorFactory(), standardIteratorType, dynamicIteratorType);
            }
            if (returnType == typeof(double)) {
                return CreateRandomIterator(callExpression, new DoubleRandomEnumeratorFactory(), standardIteratorType, dynamicIteratorType);
            }
            return null;
        }

        /// <summary>
        /// The type of the first argument decides between the fixed-value and the Func overloads.
        /// The count type follows that choice: int or Func&lt;object[], int&gt;.
        /// </summary>
        private static Iterator CreateRandomIterator<T>(MethodCallExpression callExpression, IRandomEnumeratorFactory<T> randomEnumeratorFactory, Type standardIteratorType, Type dynamicIteratorType) {
            Iterator iterator = null;
            if (callExpression.Arguments[0].Type == typeof(T)) {
                iterator = CreateRandomIterator<T, T, int>(callExpression, standardIteratorType, randomEnumeratorFactory);
            }
            else if (callExpression.Arguments[0].Type == typeof(Func<object[], T>)) {
                iterator = CreateRandomIterator<T, Func<object[], T>, Func<object[], int>>(callExpression, dynamicIteratorType, randomEnumeratorFactory);
            }
            return iterator;
        }

        /// <summary>
        /// Evaluates min, max and count once, closes the open generic iterator type over T and
        /// constructs it with (min, max, count, factory). The iterator type therefore needs a
        /// constructor with exactly that parameter order.
        /// </summary>
        private static Iterator CreateRandomIterator<T, TArg, TCount>(MethodCallExpression callExpression, Type iteratorType, IRandomEnumeratorFactory<T> randomEnumeratorFactory) {
            var minValue = GetArgumentValue<TArg>(callExpression.Arguments[0]);
            var maxValue = GetArgumentValue<TArg>(callExpression.Arguments[1]);
            var count = GetArgumentValue<TCount>(callExpression.Arguments[2]);
            Type type = iteratorType.MakeGenericType(typeof(T));
            return (Iterator)Activator.CreateInstance(type, minValue, maxValue, count, randomEnumeratorFactory);
        }

        public static Iterator CreateRangeIterator(Type returnType, MethodCallExpression callExpression, Type standardIteratorType, Type dynamicIteratorType) {
            if (returnType == typeof(int)) {
                return CreateRangeIterator(callExpression, new IntRangeEnumeratorFactory(), standardIteratorType, dynamicIteratorType, 1);
            }
            if (returnType == typeof(double)) {
                return CreateRangeIterator(callExpression, new DoubleRangeEnumeratorFactory(), standardIteratorType, dynamicIteratorType, 1);
            }
            return null;
        }

        /// <summary>
        /// The default step is 1 for both int and double. For the Func overloads it is wrapped in a
        /// lambda that ignores its arguments.
        /// </summary>
        private static Iterator CreateRangeIterator<T>(MethodCallExpression callExpression, IRangeEnumeratorFactory<T> rangeEnumeratorFactory, Type standardIteratorType, Type dynamicIteratorType, T defaultStep) {
            Iterator iterator = null;
            if (callExpression.Arguments[0].Type == typeof(T)) {
                iterator = CreateRangeIterator<T, T>(callExpression, defaultStep, standardIteratorType, rangeEnumeratorFactory);
            }
            else if (callExpression.Arguments[0].Type == typeof(Func<object[], T>)) {
                iterator = CreateRangeIterator<T, Func<object[], T>>(callExpression, args => defaultStep, dynamicIteratorType, rangeEnumeratorFactory);
            }
            return iterator;
        }

        /// <summary>
        /// The step is read from a third argument only when the overload has one. The constructed
        /// iterator type must accept (from, to, step, factory).
        /// </summary>
        private static Iterator CreateRangeIterator<T, TArg>(MethodCallExpression callExpression, TArg defaultStep, Type iteratorType, IRangeEnumeratorFactory<T> rangeEnumeratorFactory) {
            var from = GetArgumentValue<TArg>(callExpression.Arguments[0]);
            var to = GetArgumentValue<TArg>(callExpression.Arguments[1]);
            var step = defaultStep;
            if (callExpression.Arguments.Count > 2) {
                step = GetArgumentValue<TArg>(callExpression.Arguments[2]);
            }
            Type type = iteratorType.MakeGenericType(typeof(T));
            return (Iterator)Activator.CreateInstance(type, from, to, step, rangeEnumeratorFactory);
        }

        /// <summary>
        /// Wraps the expression in a parameterless lambda, compiles it and invokes it. For a Func
        /// argument this yields the delegate itself rather than its result, and the expression must
        /// not refer to lambda parameters.
        /// </summary>
        private static T GetArgumentValue<T>(Expression argumentExpression) {
            var expression = Expression.Lambda<Func<T>>(argumentExpression);
            return expression.Compile().Invoke();
        }

        /// <summary>
        /// Any call to a method declared on Iterator counts as a marker. Calls to methods declared
        /// elsewhere are treated as ordinary argument expressions.
        /// </summary>
        private static bool IsIterationArgument(Expression expression) {
            var callExpression = expression as MethodCallExpression;
            if (callExpression != null) {
                if (callExpression.Method.DeclaringType == typeof(Iterator)) {
                    return true;
                }
            }
            return false;
        }

        #endregion

    }
}
