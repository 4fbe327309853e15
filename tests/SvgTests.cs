/*
 * Calls the module's colour, coordinate and path-building functions directly on a bare parser. The
 * parser is a zeroed block of the module's heap with only the dpi and the font size set.
 */
using System.Text;
using Xunit;

public unsafe class SvgTests {
    private static uint color(string text) {
        fixed (byte* str = Encoding.ASCII.GetBytes(text + "\0")) {
            return Module1.parseColor((sbyte*)str);
        }
    }

    private static NSVGparser* newParser() {
        // Offset 39996 holds the dpi and offset 292 the current font size, which convertToPixels
        // reads for em and ex.
        byte* p = (byte*)Module1.malloc(40004u);
        for (int i = 0; i < 40004; ++i) {
            *(p + i) = 0;
        }
        *(float*)(p + 39996) = 96f;
        *(float*)(p + 292) = 10f;
        return (NSVGparser*)p;
    }

    [Fact]
    public void ColoursParseInEachForm() {
        // Colours come back as 0xBBGGRR: "#f23" expands to ff, 22, 33.
        Assert.Equal(0x3322ffu, color("#f23"));
        Assert.Equal(0x563412u, color("#123456"));
        Assert.Equal(0x030201u, color("rgb(1, 2,3)"));
        // 50% of 255 is 127.5, which the cast truncates to 0x7f.
        Assert.Equal(0xff7f00u, color("rgb(0%,50%,100%)"));
        Assert.Equal(0x800000u, color("navy"));
        Assert.Equal(0x808080u, color("nosuchcolour"));
    }

    [Fact]
    public void CoordinatesConvertInEachUnit() {
        NSVGparser* p = newParser();
        string[] texts = { "3", "3px", "72pt", "6pc", "25.4mm", "2.54cm", "1in", "50%", "2em", "2ex" };
        // 50% is orig + half of the length: 10 + 50 = 60. 2em is 2 × 10 = 20, and 2ex is 2 × 10 ×
        // 0.52 = 10.4.
        float[] expected = { 3f, 3f, 96f, 96f, 96f, 96f, 96f, 60f, 20f, 10.4f };
        for (int i = 0; i < texts.Length; ++i) {
            fixed (byte* str = Encoding.ASCII.GetBytes(texts[i] + "\0")) {
                Assert.Equal(expected[i], Module1.parseCoordinate(p, (sbyte*)str, 10f, 100f), 3);
            }
        }
        Module1.deleteParser(p);
    }

    [Fact]
    public void MoveLineAndCurveBuildThePointList() {
        NSVGparser* p = newParser();
        float cpx = 0f, cpy = 0f, cpx2 = 0f, cpy2 = 0f;
        float* args = stackalloc float[6];
        *args = 5f;
        *(args + 1) = 5f;
        Module1.pathMoveTo(p, &cpx, &cpy, args, 0);
        *args = 1f;
        *(args + 1) = 1f;
        // A second move replaces the first point instead of adding one.
        Module1.pathMoveTo(p, &cpx, &cpy, args, 0);
        *args = 3f;
        *(args + 1) = 0f;
        // The relative line from (1,1) by (3,0) ends at (4,1), with its controls at (2,1) and
        // (3,1).
        Module1.pathLineTo(p, &cpx, &cpy, args, 1);
        Assert.Equal(4, *(int*)((byte*)p + 39944));
        float* pts = (float*)*(int*)((byte*)p + 39940);
        float[] expected = { 1f, 1f, 2f, 1f, 3f, 1f, 4f, 1f };
        for (int i = 0; i < 8; ++i) {
            Assert.Equal(expected[i], *(pts + i), 4);
        }
        for (int i = 0; i < 10; ++i) {
            Module1.addCubicBezier(p, i, 0f, i, 1f, i, 2f);
        }
        Assert.Equal(34, *(int*)((byte*)p + 39944));
        // 34 points grow the capacity 8 → 16 → 32 → 64.
        Assert.True(*(int*)((byte*)p + 39948) >= 34);
        Assert.Equal(2f, *((float*)*(int*)((byte*)p + 39940) + 67));
        Module1.deleteParser(p);
    }
}
