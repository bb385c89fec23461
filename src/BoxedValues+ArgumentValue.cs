/*
 * Forwards type queries, reads, writes and field stores to one wrapped stack item, so changes made
 * through it land on that item.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed partial class ArgumentValue : AccessorBase2
    {
        private StackItem inner;

        public ArgumentValue(StackItem inner)
        {
            this.inner = inner;
        }

        public override Type GetSystemType()
        {
            return inner.GetSystemType();
        }

        public override void SetObject(object obj)
        {
            inner.SetObject(obj);
        }

        /// <summary>
        /// The copy shares the same inner item rather than a copy of it, so writes through either
        /// one reach the same value.
        /// </summary>
        public override StackItem Duplicate()
        {
            return new ArgumentValue(this.inner);
        }

        public override object GetObject()
        {
            return inner.GetObject();
        }

        /// <summary>
        /// Reports whether an item is wrapped at all, not whether that item itself holds a value.
        /// </summary>
        public override bool HasValue()
        {
            return (this.inner != null);
        }

        public override void SetField(FieldInfo fieldInfo, object value)
        {
            inner.SetField(fieldInfo, value);
        }
    }
}
#pragma warning restore
