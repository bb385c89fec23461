/*
 * Wraps another item and forwards reads and writes to it, placing a full memory barrier after the
 * numeric reads, GetObject and HasValue, and before each write, so these accesses are not
 * reordered with surrounding memory operations by the compiler or processor. Type queries and
 * IsNull are forwarded with no barrier. Duplicating is refused, and AsScalar returns the wrapper
 * itself rather than the wrapped item.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;
using System.Threading;

#pragma warning disable
public partial class BoxedValues
{
    private sealed class PendingValue : AccessorBase
    {
        private StackItem wrapped;

        public PendingValue(StackItem wrapped)
        {
            this.wrapped = wrapped;
        }

        public override void SetField(FieldInfo fieldInfo, object value)
        {
            // The barrier comes before the store so earlier memory operations complete first, the
            // reverse of reads, where it follows the load.
            Thread.MemoryBarrier();
            wrapped.SetField(fieldInfo, value);
        }

        public override AccessorBase AsScalar()
        {
            return this;
        }

        public override sbyte ToSByte()
        {
            var value = wrapped.ToSByte();
            // Placing the barrier after the load keeps later memory operations from moving ahead
            // of this read.
            Thread.MemoryBarrier();
            return value;
        }

        public override bool IsNull()
        {
            return wrapped.IsNull();
        }

        public override double ToDouble()
        {
            var value = wrapped.ToDouble();
            Thread.MemoryBarrier();
            return value;
        }

        public override byte ToByte()
        {
            var value = wrapped.ToByte();
            Thread.MemoryBarrier();
            return value;
        }

        public override Type GetSystemType()
        {
            return wrapped.GetSystemType();
        }

        public override float ToSingle()
        {
            var value = wrapped.ToSingle();
            Thread.MemoryBarrier();
            return value;
        }

        public override int ToInt322()
        {
            var value = wrapped.ToInt322();
            Thread.MemoryBarrier();
            return value;
        }

        public override object GetObject()
        {
            var value = wrapped.GetObject();
            Thread.MemoryBarrier();
            return value;
        }

        public override short ToInt16()
        {
            var value = wrapped.ToInt16();
            Thread.MemoryBarrier();
            return value;
        }

        public override System.TypeCode GetTypeCode()
        {
            return wrapped.GetTypeCode();
        }

        public override uint ToUInt32()
        {
            var value = wrapped.ToUInt32();
            Thread.MemoryBarrier();
            return value;
        }

        public override StackItem Duplicate()
        {
            // Copying throws InvalidOperationException, so code that duplicates stack items must
            // not reach a pending value.
            throw new InvalidOperationException();
        }

        public override long ToInt642()
        {
            var value = wrapped.ToInt642();
            Thread.MemoryBarrier();
            return value;
        }

        public override bool HasValue()
        {
            var value = wrapped.HasValue();
            Thread.MemoryBarrier();
            return value;
        }

        public override ushort ToUInt16()
        {
            var value = wrapped.ToUInt16();
            Thread.MemoryBarrier();
            return value;
        }

        public override void SetObject(object obj)
        {
            Thread.MemoryBarrier();
            wrapped.SetObject(obj);
        }

        public override ulong ToUInt64()
        {
            var value = wrapped.ToUInt64();
            Thread.MemoryBarrier();
            return value;
        }
    }
}
#pragma warning restore
