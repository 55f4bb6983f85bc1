/*
 * Checks the random markers: a count of values drawn from a lower bound up to, but not including,
 * the upper bound. It covers fixed bounds and bounds computed from earlier arguments.
 */
using System.Linq;
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class RandomTests
    {
        private static T Same<T>(T value) => value;

        private static (int, int) Pair(int a, int b) => (a, b);

        [Fact]
        public void FixedBoundsGiveCountValuesFromMinToBelowMax()
        {
            var integers = Iterator.Execute(() => Same(Iterator.Random(1, 4, 100)));
            var doubles = Iterator.Execute(() => Same(Iterator.Random(0.5, 1.0, 100)));

            Assert.Equal(100, integers.Count);
            // The upper bound 4 is excluded, so the integers fall in 1..3.
            Assert.All(integers, value => Assert.InRange(value, 1, 3));
            Assert.Equal(100, doubles.Count);
            Assert.All(doubles, value => Assert.True(value >= 0.5 && value < 1.0));
        }

        [Fact]
        public void DynamicBoundsGetTheArgumentsBeforeThem()
        {
            // a[0] is the Range value, so it sets the bounds and also the count: 1 once, 2 twice,
            // 3 three times.
            var pairs = Iterator.Execute(() => Pair(Iterator.Range(1, 3), Iterator.Random(a => (int)a[0] * 10, a => (int)a[0] * 10 + 5, a => (int)a[0])));
            var doubles = Iterator.Execute(() => Same(Iterator.Random(a => 0.5, a => 1.0, a => 4)));

            Assert.Equal(new[] { 1, 2, 2, 3, 3, 3 }, pairs.Select(pair => pair.Item1));
            // The upper bound a[0] * 10 + 5 is excluded, so the largest allowed value is a[0] * 10
            // + 4.
            Assert.All(pairs, pair => Assert.InRange(pair.Item2, pair.Item1 * 10, pair.Item1 * 10 + 4));
            Assert.Equal(4, doubles.Count);
            Assert.All(doubles, value => Assert.True(value >= 0.5 && value < 1.0));
        }
    }
}
