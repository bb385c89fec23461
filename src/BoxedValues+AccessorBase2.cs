/*
 * Gives the accessor kinds built on it a shared base whose IsNull always reports true, whatever
 * value they actually reach.
 */
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private abstract class AccessorBase2 : AccessorBase
    {
        protected AccessorBase2()
        {
        }

        public override bool IsNull()
        {
            return true;
        }
    }
}
#pragma warning restore
