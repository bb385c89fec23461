/*
 * Wraps a native address as a 32- or 64-bit integer item chosen by pointer size, and answers reads
 * through that integer; Duplicate rebuilds a fresh wrapper from the stored address.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed partial class IntPtrValue : AccessorBase
    {
        private StackItem inner;
        private IntPtr address;

        public IntPtrValue(IntPtr address)
        {
            this.address = address;
            this.inner = FromIntPtr(address);
        }

        public override object GetObject()
        {
            return this.inner.GetObject();
        }

        public override StackItem Duplicate()
        {
            return new IntPtrValue(this.address);
        }

        private static StackItem FromIntPtr(IntPtr address)
        {
            // On a 64-bit process ToInt32 can throw OverflowException for high addresses, so
            // Int64Value is used there instead.
            if (IntPtr.Size == 4)
            {
                return new Int32Value(address.ToInt32());
            }

            return new Int64Value(address.ToInt64());
        }

        public override byte ToByte()
        {
            return inner.ToByte();
        }

        public override UIntPtr ReadNativeUInt()
        {
            return this.inner.ToUIntPtr();
        }
    }
}
#pragma warning restore
