/*
 * Defines the common shape of every evaluation-stack item: Duplicate and GetObject are required,
 * while type queries, null checks, field writes and the numeric conversions are derived from
 * GetObject by default. Writes, handles and native reads throw InvalidOperationException unless a
 * subclass supplies them.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    /// <summary>
    /// A value or location on the evaluation stack. Conversions go through System.Convert on
    /// GetObject() unless an item overrides them.
    /// </summary>
    public abstract class StackItem
    {
        public abstract StackItem Duplicate();

        public abstract object GetObject();

        public virtual void SetObject(object obj)
        {
            throw new InvalidOperationException();
        }

        public virtual Type GetSystemType()
        {
            // Throws NullReferenceException when GetObject returns null, so check HasValue first.
            return GetObject().GetType();
        }

        public virtual System.TypeCode GetTypeCode()
        {
            return Type.GetTypeCode(GetSystemType());
        }

        public virtual bool HasValue()
        {
            return GetObject() != null;
        }

        public virtual bool IsNull()
        {
            return GetObject() == null;
        }

        /// <summary>
        /// Sets the field on GetObject(); a boxed struct changes in place.
        /// </summary>
        public virtual void SetField(FieldInfo fieldInfo, object value)
        {
            // For an instance field, a null GetObject makes SetValue throw TargetException.
            fieldInfo.SetValue(GetObject(), value);
        }

        public virtual IntPtr GetHandle()
        {
            throw new InvalidOperationException();
        }

        public virtual UIntPtr ReadNativeUInt()
        {
            throw new InvalidOperationException();
        }

        public virtual sbyte ToSByte()
        {
            // These Convert calls are checked and round to even: a boxed 300 makes ToSByte throw
            // OverflowException, 2.5 becomes 2 and 3.5 becomes 4, and a null object gives 0.
            return Convert.ToSByte(GetObject());
        }

        public virtual byte ToByte()
        {
            return Convert.ToByte(GetObject());
        }

        public virtual short ToInt16()
        {
            return Convert.ToInt16(GetObject());
        }

        public virtual ushort ToUInt16()
        {
            return Convert.ToUInt16(GetObject());
        }

        public virtual int ToInt322()
        {
            return Convert.ToInt32(GetObject());
        }

        public virtual uint ToUInt32()
        {
            return Convert.ToUInt32(GetObject());
        }

        public virtual long ToInt642()
        {
            return Convert.ToInt64(GetObject());
        }

        public virtual ulong ToUInt64()
        {
            return Convert.ToUInt64(GetObject());
        }

        public virtual float ToSingle()
        {
            return Convert.ToSingle(GetObject());
        }

        public virtual double ToDouble()
        {
            return Convert.ToDouble(GetObject());
        }

        public virtual IntPtr ToIntPtr()
        {
            // Goes through ToInt642, so in a 32-bit process a value outside the int range makes
            // the IntPtr constructor throw OverflowException.
            return new IntPtr(ToInt642());
        }

        public virtual UIntPtr ToUIntPtr()
        {
            // Goes through ToUInt64 in the same way; a 32-bit process rejects values above
            // uint.MaxValue.
            return new UIntPtr(ToUInt64());
        }
    }
}
#pragma warning restore
