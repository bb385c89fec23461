/*
 * Runs three stack-item demonstrations and prints the results: an int stored into a char array
 * element, a field read through a typed native pointer, and the same read after moving that
 * pointer by four bytes.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

struct Point
{
    public int X;
    public int Y;
}

static unsafe class Program
{
    static void Main()
    {
        var chars = new char[1];
        // The stored value is converted to the element type, so code 65 lands in the array as the
        // char 'A'.
        BoxedValues.CreateArrayElementAccessor(chars, 0).SetObject(65);
        Console.WriteLine("65 stored into a char[]: " + chars[0]);

        var memory = Marshal.AllocHGlobal(2 * sizeof(Point));
        Marshal.StructureToPtr(new Point { X = 3, Y = 4 }, memory, false);
        var pointer = BoxedValues.CreatePointerValue(Pointer.Box(memory.ToPointer(), typeof(Point*)), typeof(Point*));
        Console.WriteLine("X through a pointer: " + BoxedValues.CreateFieldAccessor(typeof(Point).GetField("X"), pointer).GetObject());

        // The offset is in bytes, so the address moves 4 bytes onto Y, and reading X there prints
        // 4, not 3.
        var moved = BoxedValues.AddPointers(pointer, BoxedValues.CreateInt32Value(sizeof(int)), false, false);
        Console.WriteLine("pointer + 4 is 0x" + moved.ToInt642().ToString("X") + " (was 0x" + pointer.ToInt642().ToString("X") + ")");
        Console.WriteLine("X through pointer + 4: " + BoxedValues.CreateFieldAccessor(typeof(Point).GetField("X"), moved).GetObject());
        Marshal.FreeHGlobal(memory);
    }
}
