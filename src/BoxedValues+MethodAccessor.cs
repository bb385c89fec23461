/*
 * Holds a reflected method or constructor as a stack item and hands out its native entry point
 * through GetHandle.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed partial class MethodAccessor : AccessorBase
    {
        private MethodBase method;

        public MethodAccessor(MethodBase method)
        {
            this.method = method;
        }

        public override void SetObject(object obj)
        {
            // A non-MethodBase obj throws InvalidCastException; null is stored and makes HasValue
            // false.
            this.method = (MethodBase)obj;
        }

        public override StackItem Duplicate()
        {
            return new MethodAccessor(this.method);
        }

        public override object GetObject()
        {
            return this.method;
        }

        public override IntPtr GetHandle()
        {
            // With no method set, this throws NullReferenceException, so HasValue can be checked
            // first.
            return this.method.MethodHandle.GetFunctionPointer();
        }

        public override bool HasValue()
        {
            return (this.method != null);
        }
    }
}
#pragma warning restore
