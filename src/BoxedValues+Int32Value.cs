/*
 * Stack item wrapping a 32-bit integer that is set once in the constructor; its integral
 * conversions wrap instead of using the checked System.Convert calls from StackItem.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    /// <summary>
    /// Holds an int. The integral conversions are unchecked casts that keep the bit pattern.
    /// </summary>
    private sealed class Int32Value : AccessorBase
    {
        private int value;

        public Int32Value(int value)
        {
            this.value = value;
        }

        public override object GetObject()
        {
            return this.value;
        }

        /// <summary>
        /// A new item with the same number; nothing is shared between the two.
        /// </summary>
        public override StackItem Duplicate()
        {
            return new Int32Value(this.value);
        }

        public override byte ToByte()
        {
            // Keeps the low 8 bits: 300 gives 44, where StackItem's Convert-based ToByte would
            // throw.
            return unchecked((byte)this.value);
        }

        public override int ToInt322()
        {
            return this.value;
        }

        public override uint ToUInt32()
        {
            return unchecked((uint)this.value);
        }

        public override long ToInt642()
        {
            return this.value;
        }

        public override ulong ToUInt64()
        {
            // Sign-extends first: -1 becomes 0xFFFFFFFFFFFFFFFF.
            return unchecked((ulong)this.value);
        }
    }
}
#pragma warning restore
