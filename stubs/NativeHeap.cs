// Stand-in for the C++ runtime's operator new/delete and the memory functions of the C runtime.
// The native code keeps pointers in 4-byte slots, so every block comes from one region mapped
// once below 2 GiB; freed blocks go back to a free list of their size.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    private const int HeapSize = 256 << 20;
    private static readonly object heapLock = new object();
    private static readonly Dictionary<uint, Stack<long>> freeBlocks = new Dictionary<uint, Stack<long>>();
    private static long heapBase, heapTop;

    [DllImport("libc", SetLastError = true)]
    private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    [DllImport("libc")]
    private static extern int munmap(IntPtr addr, UIntPtr length);

    /// <summary>
    /// Maps the region at a low address hint (with MAP_32BIT on x86-64) and checks that all of
    /// it lies below 2 GiB.
    /// </summary>
    private static void MapHeap()
    {
        int flags = 0x02 | 0x20; // MAP_PRIVATE | MAP_ANONYMOUS
        if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
        {
            flags |= 0x40; // MAP_32BIT
        }
        for (long hint = 0x10000000; hint < 0x70000000; hint += 0x10000000)
        {
            IntPtr p = mmap(new IntPtr(hint), new UIntPtr(HeapSize), 3, flags, -1, IntPtr.Zero);
            long start = p.ToInt64();
            if (start != -1 && start != 0 && start + HeapSize <= int.MaxValue)
            {
                heapBase = heapTop = start;
                return;
            }
            if (start != -1)
            {
                munmap(p, new UIntPtr(HeapSize));
            }
        }
        throw new OutOfMemoryException("no native heap below 2 GiB");
    }

    /// <summary>
    /// operator new: a zeroed block of at least size bytes; the rounded size is kept in the 8
    /// bytes before it.
    /// </summary>
    internal static unsafe void* @new(uint size)
    {
        uint rounded = (size + 15u) & ~15u;
        long block;
        lock (heapLock)
        {
            if (heapBase == 0)
            {
                MapHeap();
            }
            if (freeBlocks.TryGetValue(rounded, out Stack<long> list) && list.Count > 0)
            {
                block = list.Pop();
            }
            else
            {
                if (heapTop + 16 + rounded > heapBase + HeapSize)
                {
                    AfxThrowMemoryException();
                }
                block = heapTop + 16;
                heapTop = block + rounded;
            }
        }
        *(uint*)(block - 8) = rounded;
        for (uint i = 0; i < rounded; i += 8)
        {
            *(ulong*)(block + i) = 0;
        }
        return (void*)block;
    }

    /// <summary>
    /// operator delete: a null pointer is ignored.
    /// </summary>
    internal static unsafe void delete(void* p)
    {
        if (p == null)
        {
            return;
        }
        uint rounded = *(uint*)((byte*)p - 8);
        lock (heapLock)
        {
            if (!freeBlocks.TryGetValue(rounded, out Stack<long> list))
            {
                freeBlocks[rounded] = list = new Stack<long>();
            }
            list.Push((long)p);
        }
    }

    internal static unsafe void OperatorDelete(void* p)
    {
        delete(p);
    }

    /// <summary>
    /// Frees the block of an object whose constructor threw, through the delete it was given.
    /// </summary>
    internal static unsafe void ___CxxCallUnwindDelDtor(delegate*<void*, void> pDtor, void* pObj)
    {
        pDtor(pObj);
    }

    internal static unsafe void* memmove(void* dst, void* src, uint count)
    {
        Buffer.MemoryCopy(src, dst, count, count);
        return dst;
    }

    internal static double ceil(double x)
    {
        return Math.Ceiling(x);
    }
}
