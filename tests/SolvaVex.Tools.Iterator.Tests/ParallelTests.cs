/*
 * Checks the parallel markers. Every combination is run exactly once, all results are collected,
 * and dynamic bounds see the arguments that come before them. Fixed ranges, sequences, dynamic
 * ranges, random values and constructors are all covered.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class ParallelTests
    {
        /// <summary>
        /// Instance field, so each test gets its own list.
        /// </summary>
        private readonly List<(int, double)> _calls = new List<(int, double)>();

        private static (int, int) Pair(int a, int b) => (a, b);

        private void Record(int a, double b)
        {
            // The lock guards the list, since the parallel markers may call Record from several
            // threads at once.
            lock (_calls)
            {
                _calls.Add((a, b));
            }
        }

        [Fact]
        public void RangeAndEnumeratorRunEveryCombinationOnceAndCompleteTheResults()
        {
            var fixedPairs = Iterator.Execute(() => Pair(Iterator.RangeParallel(1, 20), Iterator.EnumeratorParallel(Enumerable.Range(1, 20))));
            // The second lower bound is the first argument, so a = 1 pairs with 1..20 and a = 20
            // only with 20: 20 + 19 + ... + 1 = 210 pairs.
            var dynamicPairs = Iterator.Execute(() => Pair(Iterator.RangeParallel(a => 1, a => 20), Iterator.RangeParallel(a => (int)a[0], a => 20)));
            var points = Iterator.Execute(() => new ConstructorTests.Point(Iterator.RangeParallel(1, 20), Iterator.RangeParallel(1, 20)));

            Assert.Equal(400, fixedPairs.Distinct().Count());
            Assert.Equal(400, fixedPairs.Count);
            Assert.Equal(210, dynamicPairs.Distinct().Count());
            Assert.Equal(210, dynamicPairs.Count);
            Assert.All(dynamicPairs, pair => Assert.True(pair.Item1 <= pair.Item2));
            Assert.Equal(400, points.Select(p => (p.X, p.Y)).Distinct().Count());
        }

        [Fact]
        public void RandomCallsForEveryValue()
        {
            // Fifty random first values, each with 20 second values, make 1000 calls; each second
            // value lies from 0 up to, but not including, the first value plus 1.
            Iterator.Execute(() => Record(Iterator.RandomParallel(0, 10, 50), Iterator.RandomParallel(a => 0.0, a => (int)a[0] + 1.0, a => 20)));

            Assert.Equal(1000, _calls.Count);
            Assert.All(_calls, call => Assert.True(call.Item2 >= 0 && call.Item2 < call.Item1 + 1));
        }
    }
}
