/*
 * Checks that a void method is called once for each pair of marker values, with the first argument
 * held while the second runs through all its values.
 */
using System.Collections.Generic;
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class ActionTests
    {
        /// <summary>
        /// Static, so it is shared by every instance of the test class.
        /// </summary>
        private static readonly List<(int, double)> Calls = new List<(int, double)>();

        private static void Print(int a, double b)
        {
            Calls.Add((a, b));
        }

        [Fact]
        public void CallsTheMethodOnceForEveryCombinationFirstArgumentOutermost()
        {
            Iterator.Execute(() => Print(Iterator.Range(1, 3), Iterator.Range(0.5, 1.5, 0.5)));

            // Three integers times three doubles (0.5 to 1.5 by 0.5) gives nine calls.
            Assert.Equal(new[] { (1, 0.5), (1, 1.0), (1, 1.5), (2, 0.5), (2, 1.0), (2, 1.5), (3, 0.5), (3, 1.0), (3, 1.5) }, Calls);
        }
    }
}
