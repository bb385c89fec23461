/*
 * Factory methods, one per stack-item kind, each construct an item from its arguments and return
 * it typed as StackItem, so callers work only through the base class; AddPointers forwards pointer
 * arithmetic to PointerValue.
 */
using System;
using System.Reflection;

#pragma warning disable
/// <summary>
/// The public way in: each Create method builds one kind of stack item.
/// </summary>
public partial class BoxedValues
{
    public static StackItem CreateArgumentValue(StackItem inner)
    {
        return new ArgumentValue(inner);
    }

    public static StackItem CreateArrayElementAccessor(Array array, int index)
    {
        return new ArrayElementAccessor(array, index);
    }

    public static StackItem CreateArrayValue(Array array)
    {
        return new ArrayValue(array);
    }

    public static StackItem CreateBoxedValue(object boxed)
    {
        return new BoxedValue(boxed);
    }

    /// <summary>
    /// In the tests, writes convert through the first argument's target and copy that converted
    /// value to the second, while reads come from the first.
    /// </summary>
    public static StackItem CreateDeferredValue(StackItem second, StackItem first)
    {
        return new DeferredValue(second, first);
    }

    public static StackItem CreateFieldAccessor(FieldInfo field, StackItem owner)
    {
        return new FieldAccessor(field, owner);
    }

    public static StackItem CreateInt32Value(int value)
    {
        return new Int32Value(value);
    }

    public static StackItem CreateInt64Value(long value)
    {
        return new Int64Value(value);
    }

    public static StackItem CreateIntPtrValue(IntPtr address)
    {
        return new IntPtrValue(address);
    }

    public static StackItem CreateMethodAccessor(MethodBase method)
    {
        return new MethodAccessor(method);
    }

    public static StackItem CreatePendingValue(StackItem wrapped)
    {
        return new PendingValue(wrapped);
    }

    public static StackItem CreatePointerValue(object boxedValue, Type pointerType)
    {
        return new PointerValue(boxedValue, pointerType);
    }

    public static StackItem AddPointers(StackItem left, StackItem right, bool detectOverflow, bool @unsigned)
    {
        return PointerValue.AddPointers(left, right, detectOverflow, @unsigned);
    }
}
#pragma warning restore
