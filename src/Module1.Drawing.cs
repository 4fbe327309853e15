using System;

internal partial class Module1 {
    /// <summary>
    /// Sets each pixel that the segment from one point to the other passes, one step per pixel
    /// along its longer axis. Pixels outside the w × h buffer are skipped.
    /// </summary>
    internal static unsafe void drawLine(Point* from, Point* to, Color* c, std.ColorVector* data, int w, int h) {
        double x0 = *(float*)from;
        double y0 = *(float*)((byte*)from + 4);
        double dx = *(float*)to - x0;
        double dy = *(float*)((byte*)to + 4) - y0;
        int steps = (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)));
        for (int step = 0; step <= steps; ++step) {
            double t = steps == 0 ? 0.0 : (double)step / steps;
            int x = (int)Math.Floor(x0 + dx * t + 0.5);
            int y = (int)Math.Floor(y0 + dy * t + 0.5);
            if (x >= 0 && x < w && y >= 0 && y < h) {
                Color* pixel = colorAt(data, (uint)(y * w + x));
                *(byte*)pixel = *(byte*)c;
                *((byte*)pixel + 1) = *((byte*)c + 1);
                *((byte*)pixel + 2) = *((byte*)c + 2);
            }
        }
    }
}
