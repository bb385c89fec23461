/*
 * Represents a typed pointer: it keeps the boxed System.Reflection.Pointer and its pointer type,
 * plus an integer item holding the address for numeric reads. AddPointers adds two items where at
 * least one is a pointer, in 32- or 64-bit width, signed or unsigned, optionally checked, and
 * boxes the sum back as a pointer of that pointer's type.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed unsafe partial class PointerValue : AccessorBase
    {
        private object boxedValue;
        private Type pointerType;
        private StackItem innerValue;

        public PointerValue(object boxedValue, Type pointerType)
        {
            this.boxedValue = boxedValue;
            this.pointerType = pointerType;
            this.innerValue = FromObject(boxedValue);
        }

        public override object GetObject()
        {
            return this.boxedValue;
        }

        public override Type GetSystemType()
        {
            return this.pointerType;
        }

        /// <summary>
        /// Reads the address through innerValue, as ToUInt64 does.
        /// </summary>
        public override long ToInt642()
        {
            return innerValue.ToInt642();
        }

        public static unsafe StackItem AddPointers(StackItem left, StackItem right, bool detectOverflow, bool @unsigned)
        {
            // If left is not a PointerValue, right must be one, or the cast throws
            // InvalidCastException.
            var pointer = left as PointerValue ?? (PointerValue)right;
            IntPtr result;

            // The UInt32 type code selects 32-bit arithmetic; any other code falls to 64-bit.
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                int sum;
                if (@unsigned)
                {
                    // For example, unsigned 0xFFFFFFFF + 1 wraps to 0 when detectOverflow is
                    // false, and throws OverflowException from checked when it is true.
                    var value1 = left.ToUInt32();
                    var value2 = right.ToUInt32();
                    // The unsigned sum is cast to int unchecked, so values above int.MaxValue turn
                    // negative but keep the same bit pattern for the IntPtr.
                    sum = unchecked((int)(detectOverflow ? checked(value1 + value2) : value1 + value2));
                }
                else
                {
                    var value1 = left.ToInt322();
                    var value2 = right.ToInt322();
                    sum = detectOverflow ? checked(value1 + value2) : unchecked(value1 + value2);
                }
                result = new IntPtr(sum);
            }
            else
            {
                long sum;
                if (@unsigned)
                {
                    var value1 = left.ToUInt64();
                    var value2 = right.ToUInt64();
                    sum = unchecked((long)(detectOverflow ? checked(value1 + value2) : value1 + value2));
                }
                else
                {
                    var value1 = left.ToInt642();
                    var value2 = right.ToInt642();
                    sum = detectOverflow ? checked(value1 + value2) : unchecked(value1 + value2);
                }
                // new IntPtr(long) throws OverflowException on a 32-bit process when the sum does
                // not fit in 32 bits.
                result = new IntPtr(sum);
            }

            return new PointerValue(Pointer.Box(result.ToPointer(), pointer.GetSystemType()), pointer.GetSystemType());
        }

        public override ulong ToUInt64()
        {
            return innerValue.ToUInt64();
        }

        public override StackItem Duplicate()
        {
            return new PointerValue(this.boxedValue, this.pointerType);
        }

        private static StackItem FromObject(object pointer)
        {
            // A null box yields address zero, so an empty pointer reads as 0 rather than throwing.
            var ptr = pointer == null ? IntPtr.Zero : new IntPtr(Pointer.Unbox(pointer));

            if (IntPtr.Size == 4)
            {
                return new Int32Value(ptr.ToInt32());
            }

            return new Int64Value(ptr.ToInt64());
        }
    }
}
#pragma warning restore
