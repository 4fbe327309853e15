using System;
using System.Globalization;

internal partial class Module1 {
    /// <summary>
    /// Appends (x, y) to the parser's points (pts @39940, npts @39944), doubling the capacity (cpts
    /// @39948) from 8 when it is full.
    /// </summary>
    internal static unsafe void addPoint(NSVGparser* p, float x, float y) {
        int count = *(int*)((byte*)p + 39944);
        int capacity = *(int*)((byte*)p + 39948);
        if (count + 1 > capacity) {
            capacity = capacity != 0 ? capacity * 2 : 8;
            *(int*)((byte*)p + 39940) = (int)realloc((void*)*(int*)((byte*)p + 39940), (uint)(capacity * 8));
            *(int*)((byte*)p + 39948) = capacity;
        }
        float* pts = (float*)*(int*)((byte*)p + 39940);
        *(pts + count * 2) = x;
        *(pts + count * 2 + 1) = y;
        *(int*)((byte*)p + 39944) = count + 1;
    }

    /// <summary>
    /// A move replaces the last point, so moves in a row leave only the last one.
    /// </summary>
    internal static unsafe void moveTo(NSVGparser* p, float x, float y) {
        int count = *(int*)((byte*)p + 39944);
        if (count > 0) {
            float* last = (float*)*(int*)((byte*)p + 39940) + (count - 1) * 2;
            *last = x;
            *(last + 1) = y;
        }
        else {
            addPoint(p, x, y);
        }
    }

    /// <summary>
    /// A line from the last point, as a cubic segment with its controls at a third and two thirds.
    /// </summary>
    internal static unsafe void lineTo(NSVGparser* p, float x, float y) {
        int count = *(int*)((byte*)p + 39944);
        if (count > 0) {
            float* last = (float*)*(int*)((byte*)p + 39940) + (count - 1) * 2;
            float px = *last;
            float py = *(last + 1);
            float dx = x - px;
            float dy = y - py;
            addPoint(p, px + dx / 3.0f, py + dy / 3.0f);
            addPoint(p, x - dx / 3.0f, y - dy / 3.0f);
            addPoint(p, x, y);
        }
    }

    /// <summary>
    /// "#rgb" or "#rrggbb"; each digit of the short form stands for two.
    /// </summary>
    internal static unsafe uint parseColorHex(sbyte* str) {
        sbyte* end;
        uint c = (uint)strtol(str + 1, &end, 16);
        if (end - (str + 1) == 3) {
            c = (c & 0xfu) | (c & 0xf0u) << 4 | (c & 0xf00u) << 8;
            c |= c << 4;
        }
        return (c >> 16 & 0xffu) | (c & 0xff00u) | (c & 0xffu) << 16;
    }

    /// <summary>
    /// "rgb(r, g, b)" with numbers, or with percentages of 255.
    /// </summary>
    internal static unsafe uint parseColorRGB(sbyte* str) {
        sbyte* number = stackalloc sbyte[64];
        uint c = 0u;
        str += 4;
        for (int channel = 0; channel < 3; ++channel) {
            while (*str == 32 || *str == 44) {
                ++str;
            }
            str = parseNumber(str, number, 64);
            double value = numberValue(number);
            if (*str == 37) {
                value = value * 255.0 / 100.0;
                ++str;
            }
            c |= (uint)Math.Min(255.0, Math.Max(0.0, value)) << channel * 8;
        }
        return c;
    }

    /// <summary>
    /// A colour name; a name that is not known gives grey 128.
    /// </summary>
    internal static unsafe uint parseColorName(sbyte* str) {
        System.Drawing.Color named = System.Drawing.Color.FromName(new string(str));
        if (!named.IsKnownColor || named.IsSystemColor) {
            return 128u | 128u << 8 | 128u << 16;
        }
        return (uint)(named.R | named.G << 8 | named.B << 16);
    }

    /// <summary>
    /// The value of a number as parseNumber copies it. One that does not parse, such as "" or a
    /// lone sign, gives 0.
    /// </summary>
    internal static unsafe double numberValue(sbyte* number) {
        double value;
        double.TryParse(new string(number), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    /// <summary>
    /// A number and its units: value @0, units @4.
    /// </summary>
    internal static unsafe NSVGcoordinate parseCoordinateRaw(sbyte* str) {
        sbyte* number = stackalloc sbyte[64];
        int units = parseUnits(parseNumber(str, number, 64));
        return makeCoordinate((float)numberValue(number), units);
    }

    /// <summary>
    /// The coordinate in pixels, at the parser's dpi (@39996) and the current font size (@292).
    /// </summary>
    internal static unsafe float convertToPixels(NSVGparser* p, NSVGcoordinate c, float orig, float length) {
        float value = *(float*)&c;
        float dpi = *(float*)((byte*)p + 39996);
        switch (*(int*)((byte*)&c + 4)) {
            case 2: return value / 72.0f * dpi;
            case 3: return value / 6.0f * dpi;
            case 4: return value / 25.4f * dpi;
            case 5: return value / 2.54f * dpi;
            case 6: return value * dpi;
            case 7: return orig + value / 100.0f * length;
            case 8: return value * *(float*)((byte*)currentAttr(p) + 292);
            case 9: return value * *(float*)((byte*)currentAttr(p) + 292) * 0.52f;
        }
        return value;
    }
}
