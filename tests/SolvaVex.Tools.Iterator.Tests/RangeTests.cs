/*
 * Checks the range markers: values from the lower bound up to and including the upper bound,
 * stepping by the given step or by 1. It covers fixed bounds and bounds computed from earlier
 * arguments.
 */
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class RangeTests
    {
        private static T Same<T>(T value) => value;

        private static int Add(int a, int b) => a + b;

        [Fact]
        public void FixedRangesRunFromLowerBoundUpToUpperByStepOrOne()
        {
            // From 1 by 3: 1, 4, 7; the next value, 10, would pass 8.
            Assert.Equal(new[] { 1, 4, 7 }, Iterator.Execute(() => Same(Iterator.Range(1, 8, 3))));
            Assert.Equal(new[] { 0.5, 1.5, 2.5 }, Iterator.Execute(() => Same(Iterator.Range(0.5, 2.5))));
        }

        [Fact]
        public void DynamicBoundsGetTheArgumentsBeforeThem()
        {
            // The second range starts at the first argument: 1 gives sums 2, 3, 4; 2 gives 4, 5; 3
            // gives 6.
            var sums = Iterator.Execute(() => Add(Iterator.Range(1, 3), Iterator.Range(a => (int)a[0], a => 3)));
            var stepped = Iterator.Execute(() => Same(Iterator.Range(a => 0.0, a => 1.0, a => 0.25)));

            Assert.Equal(new[] { 2, 3, 4, 4, 5, 6 }, sums);
            // The upper bound 1.0 is reached exactly and included.
            Assert.Equal(new[] { 0.0, 0.25, 0.5, 0.75, 1.0 }, stepped);
        }
    }
}
