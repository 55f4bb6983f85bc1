/*
 * Checks that Execute builds one object for each combination, whether the markers are constructor
 * arguments, member initializers or both.
 */
using System.Linq;
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class ConstructorTests
    {
        /// <summary>
        /// X is a field and Y a property, so the initializers cover both kinds of member; the
        /// parameterless constructor lets an initializer be used alone.
        /// </summary>
        public class Point
        {
            public int X;

            public Point()
            {
            }

            public Point(int x, int y)
            {
                X = x;
                Y = y;
            }

            public int Y { get; set; }
        }

        [Fact]
        public void BuildsEachObjectWithConstructorArgumentsFieldsAndProperties()
        {
            var constructed = Iterator.Execute(() => new Point(Iterator.Range(1, 2), Iterator.Range(5, 6)));
            // Only X varies, so two objects are built, both with Y = 7.
            var initialized = Iterator.Execute(() => new Point { X = Iterator.Range(1, 2), Y = 7 });
            var both = Iterator.Execute(() => new Point(Iterator.Range(1, 2), 0) { Y = Iterator.Range(5, 6) });

            Assert.Equal(new[] { (1, 5), (1, 6), (2, 5), (2, 6) }, constructed.Select(p => (p.X, p.Y)));
            Assert.Equal(new[] { (1, 7), (2, 7) }, initialized.Select(p => (p.X, p.Y)));
            // The constructor sets Y to 0, but the initializer then overwrites it with 5 or 6, so
            // the result matches the constructor-only case.
            Assert.Equal(new[] { (1, 5), (1, 6), (2, 5), (2, 6) }, both.Select(p => (p.X, p.Y)));
        }
    }
}
