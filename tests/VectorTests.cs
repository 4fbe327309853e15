/*
 * Exercises Module1's vector and string helpers on blocks from Module1.malloc. It covers growth by
 * push-back, reserve and resize, element copying, destruction, and a string's switch from inline
 * to heap storage.
 */
using Xunit;

public unsafe class VectorTests {
    /// <summary>
    /// makePoint takes the coordinates by pointer and fills pt in place, which is then returned by
    /// value.
    /// </summary>
    private static Point point(float x, float y) {
        Point pt;
        Module1.makePoint(&pt, &x, &y);
        return pt;
    }

    [Fact]
    public void PointsGrowPastTheLargeBlockSizeWithTheirElementsKept() {
        std.PointVector* points = (std.PointVector*)Module1.malloc(12u);
        Module1.pointsInit(points);
        for (int i = 0; i < 1000; ++i) {
            Point pt = point(i, -i);
            Module1.pointsPushBack(points, &pt);
        }
        Assert.Equal(1000u, Module1.pointCount(points));
        // Once the buffer reaches 4096 bytes it must be 32-byte aligned. 1000 points take 8000
        // bytes, so the first pointer, at offset 0, is checked modulo 32.
        Assert.True(Module1.pointCapacity(points) * 8u >= 4096u);
        Assert.Equal(0, *(int*)points % 32);
        for (uint i = 0; i < 1000u; ++i) {
            Assert.Equal((float)i, *(float*)Module1.pointAt(points, i));
            Assert.Equal(-(float)i, *(float*)((byte*)Module1.pointAt(points, i) + 4));
        }
        // Reserving sets the capacity to exactly the request and keeps the existing elements.
        Module1.pointsReserve(points, 3000u);
        Assert.Equal(3000u, Module1.pointCapacity(points));
        Assert.Equal(999f, *(float*)Module1.pointAt(points, 999u));
        std._Value_init_tag tag;
        // Growing by resize zero-fills the new points and keeps the old ones; shrinking then cuts
        // the count to 2.
        Module1.pointsResize(points, 5000u, &tag);
        Assert.Equal(5000u, Module1.pointCount(points));
        Assert.Equal(999f, *(float*)Module1.pointAt(points, 999u));
        Assert.Equal(0f, *(float*)Module1.pointAt(points, 4999u));
        Module1.pointsResize(points, 2u, &tag);
        Assert.Equal(2u, Module1.pointCount(points));
        // pointsDestroy leaves the first pointer null before the block itself is freed.
        Module1.pointsDestroy(points);
        Assert.Equal(0, *(int*)points);
        Module1.free(points);
    }

    [Fact]
    public void PathsCopyTheirPointsAndGrowAndResize() {
        std.PathVector* paths = (std.PathVector*)Module1.malloc(12u);
        std.PointVector* path = (std.PointVector*)Module1.malloc(12u);
        Module1.pathsInit(paths);
        Module1.pointsInit(path);
        Point pt = point(1f, 2f);
        Module1.pointsPushBack(path, &pt);
        // Pushing the same path 400 times makes 400 copies, each with its own buffer, which the
        // test checks by comparing first pointers.
        for (int i = 0; i < 400; ++i) {
            Module1.pathsPushBack(paths, path);
        }
        Assert.Equal(400u, Module1.pathCount(paths));
        std.PointVector* copy = Module1.pathAt(paths, 399u);
        Assert.Equal(1u, Module1.pointCount(copy));
        Assert.NotEqual(*(int*)path, *(int*)copy);
        Assert.Equal(2f, *(float*)((byte*)Module1.pointAt(copy, 0u) + 4));
        std._Value_init_tag tag;
        // Resizing to 800 adds empty paths after the 400 copies and leaves path 0's points
        // unchanged.
        Module1.pathsResize(paths, 800u, &tag);
        Assert.Equal(800u, Module1.pathCount(paths));
        Assert.Equal(1f, *(float*)Module1.pointAt(Module1.pathAt(paths, 0u), 0u));
        Assert.Equal(0u, Module1.pointCount(Module1.pathAt(paths, 799u)));
        Module1.pathsDestroy(paths);
        Module1.pointsDestroy(path);
        Assert.Equal(0, *(int*)paths);
    }

    [Fact]
    public void ColoursAndUintsGrowWithTheirElementsKept() {
        std.ColorVector* colors = (std.ColorVector*)Module1.malloc(12u);
        Module1.colorsInit(colors);
        std._Value_init_tag tag;
        Module1.colorsResize(colors, 2u, &tag);
        Module1.makeColor(Module1.colorAt(colors, 1u), 10, 20, 30);
        Module1.colorsResize(colors, 3000u, &tag);
        // Resizing from 2 to 3000 gives a capacity of exactly 3000, keeps colour 1 and zeroes the
        // new colours.
        Assert.Equal(3000u, Module1.colorCapacity(colors));
        Assert.Equal(20, *((byte*)Module1.colorAt(colors, 1u) + 1));
        Assert.Equal(0, *((byte*)Module1.colorAt(colors, 2999u) + 2));
        Module1.colorsDestroy(colors);

        std.UintVector* values = (std.UintVector*)Module1.malloc(12u);
        Module1.uintVectorInit(values);
        for (uint i = 0; i < 2000u; ++i) {
            Module1.uintPushBack(values, &i);
        }
        Assert.Equal(2000u, Module1.uintCount(values));
        Assert.Equal(1234u, *Module1.uintAt(values, 1234u));
        Module1.uintDestroy(values);
        // uintDestroy leaves the capacity at 0.
        Assert.Equal(0u, Module1.uintCapacity(values));
    }

    [Fact]
    public void StringsAssignAndAppendAcrossTheInlineLimit() {
        std.de* text = (std.de*)Module1.malloc(24u);
        Module1.stringInit(text);
        // The short text is 15 characters plus NUL, which fits the 16-byte inline buffer.
        // Appending 18 more characters gives 33 and moves the string to the heap, and a second
        // append gives 51.
        fixed (byte* shortText = System.Text.Encoding.ASCII.GetBytes("fifteen chars..\0"))
        fixed (byte* longText = System.Text.Encoding.ASCII.GetBytes("and then some more\0")) {
            Module1.stringAssign(text, (sbyte*)shortText);
            Assert.False(Module1.stringIsLarge((std.ey*)text));
            Module1.stringAppend(text, (sbyte*)longText);
            Assert.True(Module1.stringIsLarge((std.ey*)text));
            Assert.Equal("fifteen chars..and then some more", new string(Module1.stringData(text)));
            Module1.stringAppend(text, (sbyte*)longText);
            Assert.Equal(51u, Module1.stringSize(text));
            // After two appends, assigning replaces the whole contents rather than adding to them.
            Module1.stringAssign(text, (sbyte*)shortText);
            Assert.Equal("fifteen chars..", new string(Module1.stringData(text)));
        }
    }
}
