/*
 * xUnit tests pinning down how stack items behave: copying versus sharing on Duplicate, conversion
 * and range checks on writes, writes through nested accessors reaching the real storage, and
 * byte-offset pointer arithmetic with and without overflow checks. Native memory is freed in
 * finally blocks, and the unsafe context allows sizeof and typed pointers.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class BoxedValuesTests
{
    public struct S
    {
        public int X;
        public int Y;
    }

    public class C
    {
        public int X;
    }

    /// <summary>
    /// Field handles for S shared by several tests; X sits at offset 0 and Y at offset 4.
    /// </summary>
    private static readonly FieldInfo X = typeof(S).GetField("X");
    private static readonly FieldInfo Y = typeof(S).GetField("Y");

    /// <summary>
    /// Boxes a raw address as an S* so tests can build pointer items from any address, including
    /// ones never allocated.
    /// </summary>
    private static BoxedValues.StackItem PointerTo(IntPtr address)
    {
        return BoxedValues.CreatePointerValue(Pointer.Box(address.ToPointer(), typeof(S*)), typeof(S*));
    }

    [Fact]
    public void BoxedStructDuplicateIsItsOwnCopy()
    {
        var original = BoxedValues.CreateBoxedValue(new S { X = 1 });
        var copy = original.Duplicate();

        // Writing through the copy must leave the original's box untouched, so Duplicate has to
        // box a separate struct.
        BoxedValues.CreateFieldAccessor(X, copy).SetObject(2);

        Assert.Equal(2, ((S)copy.GetObject()).X);
        Assert.Equal(1, ((S)original.GetObject()).X);
        // A class instance is refused.
        Assert.Throws<ArgumentException>(() => BoxedValues.CreateBoxedValue(new C()));
    }

    [Fact]
    public void ArrayValueSharesItsArray()
    {
        var array = new int[1];
        var item = BoxedValues.CreateArrayValue(array);

        // Unlike a boxed struct, an array item's duplicate refers to the very same array.
        Assert.Same(array, item.Duplicate().GetObject());
        Assert.Throws<InvalidCastException>(() => item.SetObject("no array"));
        Assert.False(BoxedValues.CreateArrayValue(null).HasValue());
    }

    [Fact]
    public void ArrayElementConvertsAndStoresBack()
    {
        var chars = new char[1];
        BoxedValues.CreateArrayElementAccessor(chars, 0).SetObject(65);
        Assert.Equal('A', chars[0]);

        // 300 does not fit a byte, so this write throws, whereas Int32Value.ToByte would wrap it
        // to 44.
        Assert.Throws<OverflowException>(() => BoxedValues.CreateArrayElementAccessor(new byte[1], 0).SetObject(300));

        var structs = new S[2];
        // The field write lands in structs[1] itself, not in a copy of the element.
        BoxedValues.CreateFieldAccessor(Y, BoxedValues.CreateArrayElementAccessor(structs, 1)).SetObject(7);
        Assert.Equal(7, structs[1].Y);
    }

    [Fact]
    public void FieldReadsAndWritesClassStructAndNativeMemory()
    {
        var instance = new C { X = 1 };
        // For a class, the element holds a reference, so the write changes instance directly.
        var classField = BoxedValues.CreateFieldAccessor(typeof(C).GetField("X"), BoxedValues.CreateArrayElementAccessor(new[] { instance }, 0));
        classField.SetObject(5);
        Assert.Equal(5, instance.X);
        Assert.Equal(5, classField.GetObject());

        var structField = BoxedValues.CreateFieldAccessor(Y, BoxedValues.CreateBoxedValue(new S()));
        structField.SetObject(6);
        Assert.Equal(6, structField.GetObject());

        var memory = Marshal.AllocHGlobal(sizeof(S));
        try
        {
            Marshal.StructureToPtr(new S { X = 3, Y = 4 }, memory, false);
            Assert.Equal(4, BoxedValues.CreateFieldAccessor(Y, PointerTo(memory)).GetObject());
        }
        finally
        {
            Marshal.FreeHGlobal(memory);
        }
    }

    [Fact]
    public void ArgumentGoesThroughToInner()
    {
        var structs = new S[1];
        var argument = BoxedValues.CreateArgumentValue(BoxedValues.CreateArrayElementAccessor(structs, 0));

        // Both writes reach structs[0], even through the duplicate; the second replaces the whole
        // struct, so X returns to 0.
        argument.SetField(X, 8);
        Assert.Equal(8, structs[0].X);
        argument.Duplicate().SetObject(new S { Y = 9 });
        Assert.Equal(9, structs[0].Y);
        Assert.Equal(9, ((S)argument.GetObject()).Y);
    }

    [Fact]
    public void DeferredWriteCopiesTheConvertedValue()
    {
        var chars = new char[1];
        var objects = new object[1];
        var deferred = BoxedValues.CreateDeferredValue(BoxedValues.CreateArrayElementAccessor(chars, 0), BoxedValues.CreateArrayElementAccessor(objects, 0));

        // Each pass resets both arrays, so the original and its duplicate are checked
        // independently.
        foreach (var item in new[] { deferred, deferred.Duplicate() })
        {
            chars[0] = '\0';
            objects[0] = null;
            item.SetObject(65);
            Assert.Equal('A', chars[0]);
            // objects[0] must hold the boxed char, not the int 65, which would not equal 'A'.
            Assert.Equal('A', objects[0]);
            chars[0] = 'B';
            Assert.Equal('B', item.GetObject());
        }
    }

    [Fact]
    public void MethodHandleIsTheEntryPoint()
    {
        var method = typeof(BoxedValuesTests).GetMethod(nameof(MethodHandleIsTheEntryPoint));

        // The handle is the method's entry address from its runtime method handle.
        Assert.Equal(method.MethodHandle.GetFunctionPointer(), BoxedValues.CreateMethodAccessor(method).GetHandle());
        Assert.False(BoxedValues.CreateMethodAccessor(null).HasValue());
    }

    [Fact]
    public void PendingGoesThroughAndCannotBeDuplicated()
    {
        var ints = new int[] { 10 };
        var pending = BoxedValues.CreatePendingValue(BoxedValues.CreateArrayElementAccessor(ints, 0));

        pending.SetObject(11);
        Assert.Equal(11, ints[0]);
        Assert.Equal(11, pending.GetObject());
        Assert.Equal(11, pending.ToInt322());
        // Reads, writes and conversions pass through, but duplicating is refused.
        Assert.Throws<InvalidOperationException>(() => pending.Duplicate());
    }

    [Fact]
    public void AddPointersOffsetsAndChecksOverflow()
    {
        var memory = Marshal.AllocHGlobal(2 * sizeof(S));
        try
        {
            Marshal.StructureToPtr(new S { X = 3, Y = 4 }, memory, false);
            // sizeof(int) is 4, so the pointer moves 4 bytes onto Y; the block is 16 bytes, so the
            // read stays inside it.
            var moved = BoxedValues.AddPointers(PointerTo(memory), BoxedValues.CreateInt32Value(sizeof(int)), false, false);
            Assert.Equal(typeof(S*), moved.GetSystemType());
            Assert.Equal(memory.ToInt64() + sizeof(int), moved.ToInt642());
            Assert.Equal(4, BoxedValues.CreateFieldAccessor(X, moved).GetObject());
        }
        finally
        {
            Marshal.FreeHGlobal(memory);
        }

        var one = BoxedValues.CreateInt32Value(1);
        // new IntPtr(long.MaxValue) needs a 64-bit process; adding 1 wraps to long.MinValue unless
        // overflow is checked.
        var highest = PointerTo(new IntPtr(long.MaxValue));
        Assert.Equal(long.MinValue, BoxedValues.AddPointers(highest, one, false, false).ToInt642());
        Assert.Throws<OverflowException>(() => BoxedValues.AddPointers(highest, one, true, false));

        // -1 has all bits set, so as an unsigned address adding 1 passes the top and either wraps
        // to 0 or throws.
        var allOnes = PointerTo(new IntPtr(-1));
        Assert.Equal(0UL, BoxedValues.AddPointers(allOnes, one, false, true).ToUInt64());
        Assert.Throws<OverflowException>(() => BoxedValues.AddPointers(allOnes, one, true, true));
    }

    [Fact]
    public void NativeIntReadsThroughItsValue()
    {
        var address = BoxedValues.CreateIntPtrValue(new IntPtr(0x1234));

        foreach (var item in new[] { address, address.Duplicate() })
        {
            // 0x1234 has low byte 0x34, and ReadNativeUInt returns the full value as a UIntPtr.
            Assert.Equal(0x34, item.ToByte());
            Assert.Equal(new UIntPtr(0x1234), item.ReadNativeUInt());
        }
    }
}
