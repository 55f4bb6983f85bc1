/*
 * Checks that Execute returns a function's results in combination order, mixing a range marker
 * with one that walks a sequence.
 */
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class FunctionTests
    {
        private static int Add(int a, int b) => a + b;

        [Fact]
        public void ReturnsEveryResultInCombinationOrder()
        {
            var results = Iterator.Execute(() => Add(Iterator.Range(1, 3), Iterator.Enumerator(new[] { 10, 20 })));

            // The first argument is held while the second runs: 1+10, 1+20, 2+10, and so on.
            Assert.Equal(new[] { 11, 21, 12, 22, 13, 23 }, results);
        }
    }
}
