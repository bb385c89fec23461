/*
 * Reads and writes one element of an array by index, converting incoming values to the array's
 * char or integer element type before storing. Field stores fetch the element, set the field on
 * it, and write value-type elements back, because GetValue returns a boxed copy of a struct
 * element rather than the element itself.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed partial class ArrayElementAccessor : AccessorBase2
    {
        private int index;
        private Array array;

        public ArrayElementAccessor(Array array, int index)
        {
            this.array = array;
            this.index = index;
        }

        public override StackItem Duplicate()
        {
            return new ArrayElementAccessor(this.array, this.index);
        }

        public override void SetObject(object obj)
        {
            // Only the char and integer type codes convert; any other code, such as Double,
            // Boolean or Object, leaves obj unchanged for SetValue.
            var typeCode = Type.GetTypeCode(array.GetType().GetElementType());

            switch (typeCode)
            {
                case System.TypeCode.Char:
                    obj = Convert.ToChar(obj);
                    break;

                case System.TypeCode.SByte:
                    obj = Convert.ToSByte(obj);
                    break;

                // Convert throws OverflowException when the value falls outside the target range,
                // e.g. an int 300 stored into a byte element.
                case System.TypeCode.Byte:
                    obj = Convert.ToByte(obj);
                    break;

                case System.TypeCode.Int16:
                    obj = Convert.ToInt16(obj);
                    break;

                case System.TypeCode.UInt16:
                    obj = Convert.ToUInt16(obj);
                    break;

                case System.TypeCode.Int32:
                    obj = Convert.ToInt32(obj);
                    break;

                case System.TypeCode.UInt32:
                    obj = Convert.ToUInt32(obj);
                    break;

                case System.TypeCode.Int64:
                    obj = Convert.ToInt64(obj);
                    break;

                case System.TypeCode.UInt64:
                    obj = Convert.ToUInt64(obj);
                    break;
            }

            // The constructor does not check the index, so an index outside the array's bounds
            // throws here or in GetValue.
            this.array.SetValue(obj, this.index);
        }

        public override Type GetSystemType()
        {
            return this.array.GetType().GetElementType();
        }

        public override void SetField(FieldInfo fieldInfo, object value)
        {
            var element = GetObject();
            fieldInfo.SetValue(element, value);

            // Without this write-back, the field change would land only in the boxed copy returned
            // by GetValue and be lost.
            if (element is ValueType)
            {
                this.SetObject(element);
            }
        }

        public override object GetObject()
        {
            return this.array.GetValue(this.index);
        }
    }
}
#pragma warning restore
