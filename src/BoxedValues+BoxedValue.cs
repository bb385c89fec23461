/*
 * Holds a boxed value-type instance or null, rejecting reference types, and reports its type only
 * as ValueType. Duplicate makes an independent copy by creating a fresh instance of the runtime
 * type and copying each instance field by reflection, so changes to the copy do not reach the
 * original box.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed partial class BoxedValue : AccessorBase
    {
        private Object boxed;

        public BoxedValue(object boxed)
        {
            this.SetObject(boxed);
        }

        public override object GetObject()
        {
            return this.boxed;
        }

        public override Type GetSystemType()
        {
            return typeof(ValueType);
        }

        public override void SetObject(object obj)
        {
            // Null passes, so an empty box is allowed; a string, for instance, throws
            // ArgumentException.
            if (obj != null && obj is ValueType == false)
            {
                throw new ArgumentException();
            }

            this.boxed = obj;
        }

        public override StackItem Duplicate()
        {
            Object value;

            if (this.boxed == null)
            {
                value = null;
            }
            else
            {
                var type = this.boxed.GetType();
                var fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                // Activator.CreateInstance on a value type needs no declared constructor. Fields
                // are copied shallowly, so a reference-typed field in the struct still points at
                // the same object in both boxes.
                value = Activator.CreateInstance(type);

                for (var i = 0; i < fieldInfos.Length; ++i)
                {
                    var fieldInfo = fieldInfos[i];

                    fieldInfo.SetValue(value, fieldInfo.GetValue(this.boxed));
                }
            }

            return new BoxedValue(value);
        }
    }
}
#pragma warning restore
