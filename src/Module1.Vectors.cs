using System;

internal partial class Module1 {
    /// <summary>
    /// Frees a block that allocate and its siblings gave for this many bytes. One of 4096 bytes or
    /// more goes back through the raw pointer that allocateLargeBlock stored before it.
    /// </summary>
    internal static unsafe void deallocate(void* block, uint bytes) {
        if (bytes >= 4096u) {
            block = (void*)*(int*)((byte*)block - 4);
        }
        delete(block, bytes);
    }

    /// <summary>
    /// Frees the vector's block, whose capacity is in elementSize-byte elements, and puts block in
    /// its place holding count elements with room for capacity.
    /// </summary>
    internal static unsafe void replaceBlock(void* self, void* block, uint count, uint capacity, uint elementSize) {
        int first = *(int*)self;
        if (first != 0) {
            deallocate((void*)first, (uint)(*(int*)((byte*)self + 8) - first));
        }
        *(int*)self = (int)block;
        *(int*)((byte*)self + 4) = (int)block + (int)(count * elementSize);
        *(int*)((byte*)self + 8) = (int)block + (int)(capacity * elementSize);
    }

    internal static unsafe void uintEmplaceBack(std.UintVector* self, uint* _Val) {
        int last = *(int*)((byte*)self + 4);
        if (last != *(int*)((byte*)self + 8)) {
            *(uint*)last = *_Val;
            *(int*)((byte*)self + 4) = last + 4;
            return;
        }
        uint oldSize = uintCount(self);
        if (oldSize == 1073741823u) {
            throwVectorTooLong();
        }
        uint newCapacity = uintGrowth(self, oldSize + 1u);
        uint* block = allocateUints((std.fa*)self, newCapacity);
        // The new element is built first, since _Val may point into the old block.
        *(block + oldSize) = *_Val;
        uintUninitializedMove((uint*)*(int*)self, (uint*)last, block, (std.fa*)self);
        replaceBlock(self, block, oldSize + 1u, newCapacity, 4u);
    }

    internal static unsafe void uintTidy(std.UintVector* self) {
        replaceBlock(self, null, 0u, 0u, 4u);
    }

    internal static unsafe void pointsTidy(std.PointVector* self) {
        replaceBlock(self, null, 0u, 0u, 8u);
    }

    internal static unsafe void colorsTidy(std.ColorVector* self) {
        replaceBlock(self, null, 0u, 0u, 3u);
    }

    internal static unsafe void pathsTidy(std.PathVector* self) {
        destroyPathRange((std.PointVector*)*(int*)self, (std.PointVector*)*(int*)((byte*)self + 4), (std.fb*)self);
        replaceBlock(self, null, 0u, 0u, 12u);
    }

    internal static unsafe std.PointVector* pointsCopyInit(std.PointVector* self, std.PointVector* _Right) {
        pointsInit(self);
        uint count = pointCount(_Right);
        if (count != 0u) {
            pointsBuy(self, count);
            *(int*)((byte*)self + 4) = (int)movePoints((Point*)*(int*)_Right, (Point*)*(int*)((byte*)_Right + 4), (Point*)*(int*)self, (std.fc*)self);
        }
        return self;
    }

    /// <summary>
    /// Inserts a copy of value at _Whereptr when the vector is full: a grown block gets the new
    /// element, then the old ones moved around it, and the old block is freed.
    /// </summary>
    internal static unsafe std.PointVector* pathsEmplaceReallocate(std.PathVector* self, uint _Whereptr, std.PointVector* value) {
        uint oldSize = pathCount(self);
        if (oldSize == 357913941u) {
            throwVectorTooLong();
        }
        uint newCapacity = pathGrowth(self, oldSize + 1u);
        std.PointVector* block = allocatePaths((std.fb*)self, newCapacity);
        std.PointVector* first = (std.PointVector*)*(int*)self;
        std.PointVector* where = (std.PointVector*)_Whereptr;
        std.PointVector* newElement = (std.PointVector*)((byte*)block + ((byte*)where - (byte*)first));
        pointsCopyInit(newElement, value);
        movePaths(first, where, block, (std.fb*)self);
        movePaths(where, (std.PointVector*)*(int*)((byte*)self + 4), (std.PointVector*)((byte*)newElement + 12), (std.fb*)self);
        replaceBlock(self, block, oldSize + 1u, newCapacity, 12u);
        return newElement;
    }

    internal static unsafe Point* pointsEmplaceReallocate(std.PointVector* self, uint _Whereptr, Point* value) {
        uint oldSize = pointCount(self);
        if (oldSize == 536870911u) {
            throwVectorTooLong();
        }
        uint newCapacity = pointGrowth(self, oldSize + 1u);
        Point* block = allocatePoints((std.fc*)self, newCapacity);
        Point* first = (Point*)*(int*)self;
        Point* where = (Point*)_Whereptr;
        Point* newElement = (Point*)((byte*)block + ((byte*)where - (byte*)first));
        constructPoint((std.fc*)self, newElement, value);
        movePoints(first, where, block, (std.fc*)self);
        movePoints(where, (Point*)*(int*)((byte*)self + 4), (Point*)((byte*)newElement + 8), (std.fc*)self);
        replaceBlock(self, block, oldSize + 1u, newCapacity, 8u);
        return newElement;
    }

    /// <summary>
    /// Moves the points to a block of exactly _Newcapacity points.
    /// </summary>
    internal static unsafe void pointsReallocate(std.PointVector* self, uint _Newcapacity) {
        uint count = pointCount(self);
        Point* block = allocatePoints((std.fc*)self, _Newcapacity);
        movePoints((Point*)*(int*)self, (Point*)*(int*)((byte*)self + 4), block, (std.fc*)self);
        replaceBlock(self, block, count, _Newcapacity, 8u);
    }

    internal static void throwVectorTooLong() {
        throw new InvalidOperationException("vector too long");
    }

    internal static void throwBadArrayLength() {
        throw new OverflowException("bad array new length");
    }

    /// <summary>
    /// Capacity grows by half, at least to _Newsize with its low four bits set, at most to the
    /// maximum size.
    /// </summary>
    internal static unsafe uint stringGrowth(std.de* self, uint _Newsize) {
        uint oldCapacity = (uint)*(int*)((byte*)self + 20);
        uint requested = _Newsize | 15u;
        if (requested > 2147483647u || oldCapacity > 2147483647u - (oldCapacity >> 1)) {
            return 2147483647u;
        }
        return Math.Max(requested, oldCapacity + (oldCapacity >> 1));
    }

    /// <summary>
    /// Moves the string to a grown heap block that keeps its first _Keep characters, followed by
    /// _Count characters from _Ptr and a NUL.
    /// </summary>
    internal static unsafe std.de* stringGrowTo(std.de* self, uint _Keep, sbyte* _Ptr, uint _Count) {
        uint oldCapacity = (uint)*(int*)((byte*)self + 20);
        uint newCapacity = stringGrowth(self, _Keep + _Count);
        sbyte* block = allocateChars((std.fe*)self, newCapacity + 1u);
        copyChars(block, stringData(self), _Keep);
        copyChars(block + _Keep, _Ptr, _Count);
        *(block + _Keep + _Count) = 0;
        if (oldCapacity >= 16u) {
            deallocate((void*)*(int*)self, oldCapacity + 1u);
        }
        *(int*)self = (int)block;
        *(int*)((byte*)self + 16) = (int)(_Keep + _Count);
        *(int*)((byte*)self + 20) = (int)newCapacity;
        return self;
    }

    internal static unsafe std.de* stringAssignChars(std.de* self, sbyte* _Ptr, uint _Count) {
        if (_Count > (uint)*(int*)((byte*)self + 20)) {
            return stringGrowTo(self, 0u, _Ptr, _Count);
        }
        copyChars(stringData(self), _Ptr, _Count);
        stringEos(self, _Count);
        return self;
    }

    internal static unsafe std.de* stringAppendChars(std.de* self, sbyte* _Ptr, uint _Count) {
        uint size = stringSize(self);
        if (_Count > (uint)*(int*)((byte*)self + 20) - size) {
            return stringGrowTo(self, size, _Ptr, _Count);
        }
        copyChars(stringData(self) + size, _Ptr, _Count);
        stringEos(self, size + _Count);
        return self;
    }

    internal static unsafe Point* movePoints(Point* _First, Point* _Last, Point* _Dest, std.fc* _Al) {
        uint bytes = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, bytes);
        return (Point*)((byte*)_Dest + bytes);
    }

    internal static unsafe Point* movePointsTo(Point* _First, Point* _Last, Point* _Dest, std.fc* _Al) {
        return movePoints(_First, _Last, _Dest, _Al);
    }

    internal static unsafe Color* moveColors(Color* _First, Color* _Last, Color* _Dest, std.fo* _Al) {
        uint bytes = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, bytes);
        return (Color*)((byte*)_Dest + bytes);
    }

    internal static unsafe std.PointVector* movePaths(std.PointVector* _First, std.PointVector* _Last, std.PointVector* _Dest, std.fb* _Al) {
        for (; _First != _Last; _First = (std.PointVector*)((byte*)_First + 12)) {
            pathMoveConstruct(_Dest, _First);
            _Dest = (std.PointVector*)((byte*)_Dest + 12);
        }
        return _Dest;
    }

    internal static unsafe std.PointVector* valueConstructPaths(std.PointVector* _Dest, uint _Count, std.fb* _Al) {
        for (; _Count != 0u; --_Count) {
            constructPathDefault(_Al, _Dest);
            _Dest = (std.PointVector*)((byte*)_Dest + 12);
        }
        return _Dest;
    }

    internal static unsafe Point* valueConstructPoints(Point* _Dest, uint _Count, std.fc* _Al) {
        for (; _Count != 0u; --_Count) {
            constructPointDefault(_Al, _Dest);
            _Dest = (Point*)((byte*)_Dest + 8);
        }
        return _Dest;
    }

    internal static unsafe Color* valueConstructColors(Color* _Dest, uint _Count, std.fo* _Al) {
        for (; _Count != 0u; --_Count) {
            constructColorDefault(_Al, _Dest);
            _Dest = (Color*)((byte*)_Dest + 3);
        }
        return _Dest;
    }

    /// <summary>
    /// Grows to _Newsize past the capacity: a new block gets the new empty entries, then the old
    /// ones moved in front of them, and the old block is freed.
    /// </summary>
    internal static unsafe void pathsResizeReallocate(std.PathVector* self, uint _Newsize, std._Value_init_tag* _Val) {
        if (_Newsize > 357913941u) {
            throwVectorTooLong();
        }
        uint oldSize = pathCount(self);
        uint newCapacity = pathGrowth(self, _Newsize);
        std.PointVector* block = allocatePaths((std.fb*)self, newCapacity);
        valueConstructPaths((std.PointVector*)((byte*)block + oldSize * 12u), _Newsize - oldSize, (std.fb*)self);
        movePaths((std.PointVector*)*(int*)self, (std.PointVector*)*(int*)((byte*)self + 4), block, (std.fb*)self);
        replaceBlock(self, block, _Newsize, newCapacity, 12u);
    }

    internal static unsafe void pointsResizeReallocate(std.PointVector* self, uint _Newsize, std._Value_init_tag* _Val) {
        if (_Newsize > 536870911u) {
            throwVectorTooLong();
        }
        uint oldSize = pointCount(self);
        uint newCapacity = pointGrowth(self, _Newsize);
        Point* block = allocatePoints((std.fc*)self, newCapacity);
        valueConstructPoints((Point*)((byte*)block + oldSize * 8u), _Newsize - oldSize, (std.fc*)self);
        movePoints((Point*)*(int*)self, (Point*)*(int*)((byte*)self + 4), block, (std.fc*)self);
        replaceBlock(self, block, _Newsize, newCapacity, 8u);
    }

    internal static unsafe void colorsResizeReallocate(std.ColorVector* self, uint _Newsize, std._Value_init_tag* _Val) {
        if (_Newsize > 1431655765u) {
            throwVectorTooLong();
        }
        uint oldSize = (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 3);
        uint newCapacity = colorGrowth(self, _Newsize);
        Color* block = allocateColors((std.fo*)self, newCapacity);
        valueConstructColors((Color*)((byte*)block + oldSize * 3u), _Newsize - oldSize, (std.fo*)self);
        moveColors((Color*)*(int*)self, (Color*)*(int*)((byte*)self + 4), block, (std.fo*)self);
        replaceBlock(self, block, _Newsize, newCapacity, 3u);
    }

    /// <summary>
    /// Moves the path list into the end of the shapes, growing like pathGrowth when full. value is
    /// left empty.
    /// </summary>
    internal static unsafe void shapesPushBack(std.ShapeVector* self, std.PathVector* value) {
        int last = *(int*)((byte*)self + 4);
        if (last == *(int*)((byte*)self + 8)) {
            uint count = pathListCount(self);
            uint newCapacity = pathGrowth((std.PathVector*)self, count + 1u);
            std.PointVector* block = allocatePaths((std.fb*)self, newCapacity);
            movePaths((std.PointVector*)*(int*)self, (std.PointVector*)last, block, (std.fb*)self);
            replaceBlock(self, block, count, newCapacity, 12u);
            last = *(int*)((byte*)self + 4);
        }
        pathMoveConstruct((std.PointVector*)last, (std.PointVector*)value);
        *(int*)((byte*)self + 4) = last + 12;
    }

    /// <summary>
    /// Destroys each path list, then sets end back to begin. The capacity is kept.
    /// </summary>
    internal static unsafe void shapesClear(std.ShapeVector* self) {
        for (int list = *(int*)self; list != *(int*)((byte*)self + 4); list += 12) {
            pathsTidy((std.PathVector*)list);
        }
        *(int*)((byte*)self + 4) = *(int*)self;
    }

    /// <summary>
    /// Frees a heap buffer and leaves the string empty.
    /// </summary>
    internal static unsafe void stringDestroy(std.de* self) {
        uint capacity = (uint)*(int*)((byte*)self + 20);
        if (capacity >= 16u) {
            deallocate((void*)*(int*)self, capacity + 1u);
        }
        stringInit(self);
    }
}
