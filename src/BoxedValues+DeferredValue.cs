/*
 * Pairs two items: reads and the type come from second, while each write goes to second and then
 * copies second's resulting value into first, keeping first in step.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;

#pragma warning disable
public partial class BoxedValues
{
    private sealed partial class DeferredValue : AccessorBase2
    {
        private StackItem first;
        private StackItem second;

        public DeferredValue(StackItem second, StackItem first)
        {
            this.second = second;
            this.first = first;
        }

        public override Type GetSystemType()
        {
            return this.second.GetSystemType();
        }

        public override bool HasValue()
        {
            return (this.second != null);
        }

        public override void SetObject(object obj)
        {
            this.second.SetObject(obj);
            // Reading back from second, rather than reusing obj, passes on any conversion second
            // applied, e.g. an array element accessor turning a long into an int before first
            // receives it.
            this.first.SetObject(this.second.GetObject());
        }

        public override object GetObject()
        {
            return this.second.GetObject();
        }

        /// <summary>
        /// The copy is built with second before first, the order that the constructor takes.
        /// </summary>
        public override StackItem Duplicate()
        {
            return new DeferredValue(this.second, this.first);
        }
    }
}
#pragma warning restore
