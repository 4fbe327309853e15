// Stand-in for the C runtime's heap, behind malloc, realloc, free, operator new and delete.
// The module keeps its pointers in 4-byte fields, so every block must lie below 2 GB even on a
// 64-bit runtime: this heap maps one region there with mmap, at a low address that it checks,
// trying the next one where that address is taken, and hands out blocks of power-of-two sizes
// from it, reusing freed blocks of the same size.
using System;
using System.Runtime.InteropServices;

internal static unsafe class CrtHeap {
    private const long regionSize = 1L << 29;
    private const long addressLimit = 1L << 31;
    // Each block starts with 8 bytes that hold its size class; the caller's pointer follows them.
    private const int headerSize = 8;
    private static readonly IntPtr[] freeLists = new IntPtr[32];
    private static byte* regionNext;
    private static byte* regionEnd;

    [DllImport("libc", EntryPoint = "mmap")]
    private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    [DllImport("libc", EntryPoint = "munmap")]
    private static extern int munmap(IntPtr addr, UIntPtr length);

    /// <summary>
    /// Maps the region at the first free hint from 256 MB up. Read and write, private, anonymous,
    /// no swap reserved: the same flag values on x86 and Arm.
    /// </summary>
    private static void mapRegion() {
        for (long hint = 0x10000000L; hint + regionSize <= addressLimit; hint += 0x4000000L) {
            IntPtr region = mmap(new IntPtr(hint), new UIntPtr((ulong)regionSize), 3, 0x02 | 0x20 | 0x4000, -1, IntPtr.Zero);
            if (region == new IntPtr(-1)) {
                continue;
            }
            if ((long)region > 0 && (long)region + regionSize <= addressLimit) {
                regionNext = (byte*)region;
                regionEnd = regionNext + regionSize;
                return;
            }
            munmap(region, new UIntPtr((ulong)regionSize));
        }
        throw new OutOfMemoryException("No address below 2 GB is free for the module's heap.");
    }

    private static int sizeClass(uint size) {
        int index = 0;
        while ((16L << index) < (long)size + headerSize) {
            ++index;
        }
        return index;
    }

    /// <summary>
    /// Null when the region has no room left.
    /// </summary>
    internal static void* allocate(uint size) {
        int index = sizeClass(size);
        lock (freeLists) {
            byte* block = (byte*)freeLists[index];
            if (block != null) {
                freeLists[index] = new IntPtr(*(byte**)block);
            }
            else {
                if (regionNext == null) {
                    mapRegion();
                }
                if ((16L << index) > regionEnd - regionNext) {
                    return null;
                }
                block = regionNext;
                regionNext += 16L << index;
            }
            *(int*)block = index;
            return block + headerSize;
        }
    }

    internal static void release(void* pointer) {
        if (pointer == null) {
            return;
        }
        byte* block = (byte*)pointer - headerSize;
        lock (freeLists) {
            int index = *(int*)block;
            *(byte**)block = (byte*)freeLists[index];
            freeLists[index] = new IntPtr(block);
        }
    }

    /// <summary>
    /// Keeps the block where the new size still fits its class; else moves the contents to a new
    /// block. A size of 0 frees the block and gives null.
    /// </summary>
    internal static void* reallocate(void* pointer, uint size) {
        if (pointer == null) {
            return allocate(size);
        }
        if (size == 0u) {
            release(pointer);
            return null;
        }
        long capacity = (16L << *(int*)((byte*)pointer - headerSize)) - headerSize;
        if (size <= capacity) {
            return pointer;
        }
        void* moved = allocate(size);
        if (moved != null) {
            Buffer.MemoryCopy(pointer, moved, size, capacity);
            release(pointer);
        }
        return moved;
    }
}
