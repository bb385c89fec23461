/*
 * Base for the scalar stack items; AsScalar hands back the item itself unless a subclass overrides
 * it.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private abstract class AccessorBase : StackItem
    {
        public virtual AccessorBase AsScalar()
        {
            return this;
        }
    }
}
#pragma warning restore
