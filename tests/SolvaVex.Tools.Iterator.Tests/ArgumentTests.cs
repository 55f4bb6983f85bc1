/*
 * Checks that plain arguments, computed arguments and the captured instance the method is called
 * on all reach each call next to the marker values.
 */
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class ArgumentTests
    {
        private class Calculator
        {
            public int Offset;

            public int Add(int a, int b) => a + b + Offset;
        }

        [Fact]
        public void ConstantsExpressionsAndTheTargetReachEveryCall()
        {
            var x = 5;
            var calculator = new Calculator { Offset = 100 };

            // x * 2 is 10, so the results are 1 + 10 + 100 = 111 and 2 + 10 + 100 = 112.
            Assert.Equal(new[] { 111, 112 }, Iterator.Execute(() => calculator.Add(Iterator.Range(1, 2), x * 2)));
            // The marker is in the second position here: 7 + 1 + 100 = 108.
            Assert.Equal(new[] { 108, 109 }, Iterator.Execute(() => calculator.Add(7, Iterator.Range(1, 2))));
        }
    }
}
