/*
 * Holds a value fixed at construction, and GetValue returns it as given, null included.
 */
namespace SolvaVex.Tools.Iterator.InvocationArgument
{
    internal class StaticValueInvocationArgument : InvocationArgumentBase
    {
        private readonly object _value;

        public StaticValueInvocationArgument(object value)
        {
            _value = value;
        }

        public override object GetValue()
        {
            return _value;
        }
    }
}
