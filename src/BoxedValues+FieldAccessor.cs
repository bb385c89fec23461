/*
 * Reads and writes one field of an owner item. Writes go through the owner's SetField, so a
 * value-type owner such as an array element can write its changed copy back. Reads take the
 * owner's object, or, when the owner is a pointer and the field belongs to a struct, marshal the
 * struct from that address first.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed partial class FieldAccessor : AccessorBase2
    {
        private StackItem owner;
        private FieldInfo field;

        public FieldAccessor(FieldInfo field, StackItem owner)
        {
            this.field = field;
            this.owner = owner;
        }

        public override object GetObject()
        {
            object value;

            if (owner.GetSystemType().IsPointer == false
            || this.field.DeclaringType.IsValueType == false)
            {
                value = owner.GetObject();
            }
            else
            {
                // The struct is copied out of unmanaged memory, so each read sees the bytes at
                // that address at the time of the call.
                value = Marshal.PtrToStructure(owner.ToIntPtr(), this.field.DeclaringType);
            }
            return field.GetValue(value);
        }

        public override Type GetSystemType()
        {
            return this.field.FieldType;
        }

        public override StackItem Duplicate()
        {
            return new FieldAccessor(field, owner);
        }

        public override void SetObject(object obj)
        {
            this.owner.SetField(this.field, obj);
        }
    }
}
#pragma warning restore
