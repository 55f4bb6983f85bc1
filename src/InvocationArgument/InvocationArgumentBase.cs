/*
 * Base for argument values that later stages read through GetValue.
 */
namespace SolvaVex.Tools.Iterator.InvocationArgument
{
    public abstract class InvocationArgumentBase
    {
        public abstract object GetValue();
    }
}
