/*
 * Checks the errors for two misuses: calling a marker on its own, and giving Execute a lambda body
 * it cannot handle.
 */
using System;
using Xunit;

namespace SolvaVex.Tools.Iterator.Tests
{
    public class MistakeTests
    {
        [Fact]
        public void MarkerOutsideExecuteAndUnsupportedExpressionThrow()
        {
            var outside = Assert.Throws<InvalidOperationException>(() => Iterator.Range(1, 2));
            // The lambda body is an addition, not a method call or object creation.
            var unsupported = Assert.Throws<NotImplementedException>(() => Iterator.Execute(() => 1 + Iterator.Range(1, 2)));

            Assert.Equal("Iterator definition is not allowed outside iterator execution", outside.Message);
            Assert.Equal("Expression is not supported", unsupported.Message);
        }
    }
}
