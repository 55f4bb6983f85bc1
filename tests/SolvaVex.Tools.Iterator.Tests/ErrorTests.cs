/*
 * Checks what happens when the called method or constructor throws for some combinations. By
 * default the exception leaves Execute wrapped in TargetInvocationException, with the real error
 * as its InnerException. When throwing is turned off, the run goes on. The returned list then
 * holds only the calls that succeeded, while the callback gets an InvocationResult for every call,
 * in order. Each result carries the arguments, the value (the type's default on failure) and any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class ErrorTests
    {
        /// <summary>
        /// A struct, so a failed construction must show up in the callback as the default Ratio
        /// rather than as null.
        /// </summary>
        public struct Ratio
        {
            public int Value;

            public Ratio(int divisor)
            {
                Value = 10 / divisor;
            }
        }

        private static string Invert(int divisor) => (10 / divisor).ToString();

        private static int Div(int a, int b) => a / b;

        private static void Check(int divisor)
        {
            Invert(divisor);
        }

        [Fact]
        public void FailingCallThrowsOutOfExecuteByDefault()
        {
            // Range(-1, 1) yields -1, 0, 1, and the divisor 0 throws DivideByZeroException.
            var function = Assert.Throws<TargetInvocationException>(() => Iterator.Execute(() => Invert(Iterator.Range(-1, 1))));
            // Check returns nothing, so this covers the overload for void methods.
            var action = Assert.Throws<TargetInvocationException>(() => Iterator.Execute(() => Check(Iterator.Range(-1, 1))));

            Assert.IsType<DivideByZeroException>(function.InnerException);
            Assert.IsType<DivideByZeroException>(action.InnerException);
        }

        [Fact]
        public void WithoutThrowingTheRunGoesOnAndTheCallbackGetsEveryCall()
        {
            var results = new List<InvocationResult<string>>();
            var actions = new List<InvocationResult<object>>();

            // For functions the flag comes before the callback; for void methods (next line) the
            // callback comes first.
            var values = Iterator.Execute(() => Invert(Iterator.Range(-1, 1)), false, r => results.Add(r));
            Iterator.Execute(() => Check(Iterator.Range(-1, 1)), r => actions.Add(r), false);

            Assert.Equal(new[] { "-10", "10" }, values);
            // Three calls reach the callback; the one with divisor 0 has a null Value and is left
            // out of the returned values.
            Assert.Equal(new[] { "-10", null, "10" }, results.ConvertAll(r => r.Value));
            // Arguments holds the argument values of the failing combination, here just the
            // divisor 0.
            Assert.Equal(new object[] { 0 }, results[1].Arguments);
            Assert.IsType<DivideByZeroException>(results[1].Exception.InnerException);
            // A later call succeeds with no exception carried over from the failure before it.
            Assert.Null(results[2].Exception);
            Assert.Equal(3, actions.Count);
            Assert.IsType<DivideByZeroException>(actions[1].Exception.InnerException);
            Assert.Null(actions[2].Exception);
        }

        [Fact]
        public void FailedValueTypeCallsReachTheCallbackWithDefaultValue()
        {
            var divisions = new List<InvocationResult<int>>();
            var ratios = new List<InvocationResult<Ratio>>();

            var quotients = Iterator.Execute(() => Div(10, Iterator.Range(-1, 1)), false, r => divisions.Add(r));
            var built = Iterator.Execute(() => new Ratio(Iterator.Range(-1, 1)), false, r => ratios.Add(r));

            Assert.Equal(new[] { -10, 10 }, quotients);
            // The failed int call reports the default 0 in the callback, but the returned
            // quotients hold only -10 and 10.
            Assert.Equal(new[] { -10, 0, 10 }, divisions.ConvertAll(r => r.Value));
            Assert.IsType<DivideByZeroException>(divisions[1].Exception.InnerException);
            Assert.Equal(new[] { -10, 10 }, built.Select(r => r.Value));
            // Value.Value is the Ratio's field; the failed construction reports a default Ratio,
            // whose field is 0.
            Assert.Equal(new[] { -10, 0, 10 }, ratios.ConvertAll(r => r.Value.Value));
            Assert.IsType<DivideByZeroException>(ratios[1].Exception.InnerException);
        }
    }
}
