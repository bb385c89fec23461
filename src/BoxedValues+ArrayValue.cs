/*
 * Holds an array reference as a stack item; writes replace the reference, and a duplicate shares
 * the same array instance, so element changes show through both.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed class ArrayValue : AccessorBase
    {
        private Array array;

        public override object GetObject()
        {
            return this.array;
        }

        public override void SetObject(object obj)
        {
            // A non-array obj throws InvalidCastException; null is accepted and makes HasValue
            // false.
            this.array = (Array)obj;
        }

        public override bool HasValue()
        {
            return this.array != null;
        }

        public override StackItem Duplicate()
        {
            return new ArrayValue(this.array);
        }

        public ArrayValue(Array array)
        {
            this.array = array;
        }
    }
}
#pragma warning restore
