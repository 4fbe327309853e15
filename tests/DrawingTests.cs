/*
 * Checks drawPaths on a 10 by 10 buffer. A polyline from (2,3) to (7,3) to (7,20) must set the red
 * byte of exactly the pixels on its two segments, with the part below the buffer clipped.
 */
using Xunit;

public unsafe class DrawingTests {
    [Fact]
    public void DrawPathsSetsTheSegmentsPixelsAndNoneOutside() {
        std.ColorVector* data = (std.ColorVector*)Module1.malloc(12u);
        Module1.colorsInit(data);
        std._Value_init_tag tag;
        Module1.colorsResize(data, 100u, &tag);
        std.PathVector* paths = (std.PathVector*)Module1.malloc(12u);
        std.PointVector* path = (std.PointVector*)Module1.malloc(12u);
        Module1.pathsInit(paths);
        Module1.pointsInit(path);
        // The horizontal segment covers x 2 to 7 on row 3, which is 6 pixels. The vertical one
        // covers rows 3 to 9 at x 7, which is 7 pixels sharing (7,3) with the first, so the total
        // is 12.
        float[] xy = { 2f, 3f, 7f, 3f, 7f, 20f };
        fixed (float* p = xy) {
            for (int i = 0; i < 6; i += 2) {
                Point pt;
                Module1.makePoint(&pt, p + i, p + i + 1);
                Module1.pointsPushBack(path, &pt);
            }
        }
        Module1.pathsPushBack(paths, path);
        Color red;
        Module1.makeColor(&red, 255, 0, 0);
        Module1.drawPaths(paths, &red, data, 10, 10);
        int set = 0;
        for (uint i = 0; i < 100u; ++i) {
            // Only the first byte, red, is checked, and colorsResize leaves every byte zero at the
            // start.
            if (*(byte*)Module1.colorAt(data, i) == 255) {
                ++set;
            }
        }
        Assert.Equal(6 + 6, set);
        Assert.Equal(255, *(byte*)Module1.colorAt(data, 3u * 10u + 2u));
        Assert.Equal(255, *(byte*)Module1.colorAt(data, 9u * 10u + 7u));
        // (6,9) lies beside the clipped vertical segment and must stay unset.
        Assert.Equal(0, *(byte*)Module1.colorAt(data, 9u * 10u + 6u));
        Module1.pathsDestroy(paths);
        Module1.colorsDestroy(data);
    }
}
