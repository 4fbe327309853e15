/*
 * Parses SVG text through the module's public entry points and checks the resulting image by
 * reading its raw memory at fixed offsets. Helpers copy the text into the module's own heap, walk
 * the linked shape list, and read bounds and path points. Every test frees its image with
 * nsvgDelete once it has finished reading it.
 */
using System.Text;
using Xunit;

public unsafe class ParserTests {
    private static NSVGimage* parse(string svg) {
        byte[] bytes = Encoding.ASCII.GetBytes(svg + "\0");
        // The text is copied into a block from Module1.malloc with its terminating zero; the block
        // is freed as soon as nsvgParse returns.
        sbyte* text = (sbyte*)Module1.malloc((uint)bytes.Length);
        for (int i = 0; i < bytes.Length; ++i) {
            *(text + i) = (sbyte)bytes[i];
        }
        fixed (byte* units = Encoding.ASCII.GetBytes("px\0")) {
            NSVGimage* image = Module1.nsvgParse(text, (sbyte*)units, 96f);
            Module1.free(text);
            return image;
        }
    }

    /// <summary>
    /// The image holds a 4-byte pointer to the first shape at offset 8, and each shape links to the
    /// next through the 4-byte field at offset 156.
    /// </summary>
    private static byte* shapeAt(NSVGimage* image, int index) {
        byte* shape = (byte*)*(int*)((byte*)image + 8);
        for (; index > 0; --index) {
            shape = (byte*)*(int*)(shape + 156);
        }
        return shape;
    }

    private static float[] bounds(byte* shape) {
        float* b = (float*)(shape + 136);
        return new[] { *b, *(b + 1), *(b + 2), *(b + 3) };
    }

    /// <summary>
    /// Points are stored as x, y float pairs; rounding to three places lets computed control points
    /// compare exactly.
    /// </summary>
    private static float[] point(byte* path, int index) {
        float* pts = (float*)*(int*)path;
        return new[] { (float)System.Math.Round(*(pts + index * 2), 3), (float)System.Math.Round(*(pts + index * 2 + 1), 3) };
    }

    [Fact]
    public void APathTakesEveryCommandAbsoluteAndRelative() {
        NSVGimage* image = parse("<svg width='200' height='200'><path d='M10,10 L20,10 l0,10 H10 h5 V30 v-5 " +
            "C20,25 25,30 30,30 c0,5 5,5 5,0 S40,20 45,25 s5,5 10,0 Q60,30 65,25 q5,-5 10,0 T85,25 t10,0 " +
            "A5,5 0 0,1 105,25 a5,5 0 0,1 10,0 z'/></svg>");
        byte* path = (byte*)*(int*)(shapeAt(image, 0) + 152);
        // 58 points is one start point plus three for each of 19 cubic segments: 17 commands, with
        // each arc, here a half circle, split into two cubics whose ends fall at (100,20) and
        // (110,20).
        Assert.Equal(58, *(int*)(path + 4));
        Assert.Equal(1, *(path + 8));
        float[][] ends = {
            new[] { 10f, 10f }, new[] { 20f, 10f }, new[] { 20f, 20f }, new[] { 10f, 20f }, new[] { 15f, 20f },
            new[] { 15f, 30f }, new[] { 15f, 25f }, new[] { 30f, 30f }, new[] { 35f, 30f }, new[] { 45f, 25f },
            new[] { 55f, 25f }, new[] { 65f, 25f }, new[] { 75f, 25f }, new[] { 85f, 25f }, new[] { 95f, 25f },
            new[] { 100f, 20f }, new[] { 105f, 25f }, new[] { 110f, 20f }, new[] { 115f, 25f }, new[] { 10f, 10f } };
        for (int i = 0; i < ends.Length; ++i) {
            // Every third point is a segment end, so ends[i] sits at index i * 3; the last one
            // returns to (10,10) because z closes the path.
            Assert.Equal(ends[i], point(path, i * 3));
        }
        // S reflects c's second control point; T reflects q's control point.
        Assert.Equal(new[] { 35f, 25f }, point(path, 25));
        // T mirrors q's control (70,20) about (75,25), giving (80,30); the cubic's first control
        // lies two thirds of the way from (75,25) to it: (78.333, 28.333).
        Assert.Equal(new[] { 78.333f, 28.333f }, point(path, 37));
        Module1.nsvgDelete(image);
    }

    [Fact]
    public void EachBasicShapeGivesItsOutline() {
        NSVGimage* image = parse("<svg width='200' height='200'><rect x='10' y='10' width='20' height='10'/>" +
            "<rect x='0' y='0' width='20' height='10' rx='2'/><circle cx='50' cy='50' r='10'/>" +
            "<ellipse cx='100' cy='50' rx='20' ry='10'/><line x1='0' y1='0' x2='10' y2='100'/>" +
            "<polyline points='0,0 10,0 10,10'/><polygon points='0,0 10,0 10,10'/></svg>");
        Assert.Equal(new[] { 10f, 10f, 30f, 20f }, bounds(shapeAt(image, 0)));
        // The rounded rectangle is one start point plus nine cubic segments.
        Assert.Equal(1 + 9 * 3, *(int*)((byte*)*(int*)(shapeAt(image, 1) + 152) + 4));
        Assert.Equal(new[] { 40f, 40f, 60f, 60f }, bounds(shapeAt(image, 2)));
        Assert.Equal(new[] { 80f, 40f, 120f, 60f }, bounds(shapeAt(image, 3)));
        Assert.Equal(new[] { 0f, 0f, 10f, 100f }, bounds(shapeAt(image, 4)));
        byte* polyline = (byte*)*(int*)(shapeAt(image, 5) + 152);
        byte* polygon = (byte*)*(int*)(shapeAt(image, 6) + 152);
        Assert.Equal(7, *(int*)(polyline + 4));
        // The polyline has 1 + 2 * 3 points; the polygon gets a third closing segment (1 + 3 * 3)
        // and its closed flag set.
        Assert.Equal(10, *(int*)(polygon + 4));
        Assert.Equal(1, *(polygon + 8));
        // A null link after the seventh shape shows that each element gave exactly one shape.
        Assert.Equal(0, *(int*)(shapeAt(image, 6) + 156));
        Module1.nsvgDelete(image);
    }

    [Fact]
    public void AGroupsTransformAppliesToWhatItHoldsOnly() {
        NSVGimage* image = parse("<svg width='200' height='200'><g transform='translate(10,20) scale(2)'>" +
            "<rect x='1' y='1' width='2' height='2'/><rect x='0' y='0' width='2' height='2' transform='rotate(90, 1, 1)'/>" +
            "</g><rect x='1' y='1' width='2' height='2'/></svg>");
        // Scale 2, then translate (10,20): the square 1..3 becomes 12..16 and 22..26.
        Assert.Equal(new[] { 12f, 22f, 16f, 26f }, bounds(shapeAt(image, 0)));
        float[] rotated = bounds(shapeAt(image, 1));
        // A 90° turn about (1,1) maps the square 0..2 onto itself; rounding clears the floating
        // error left by the rotation.
        Assert.Equal(new[] { 10f, 20f, 14f, 24f }, System.Array.ConvertAll(rotated, v => (float)System.Math.Round(v, 3)));
        Assert.Equal(new[] { 1f, 1f, 3f, 3f }, bounds(shapeAt(image, 2)));
        Module1.nsvgDelete(image);
    }

    [Fact]
    public void TheViewBoxAndUnitsScaleTheImage() {
        NSVGimage* image = parse("<svg width='100' height='50' viewBox='0 0 10 5'><rect x='1' y='1' width='2' height='2'/></svg>");
        Assert.Equal(100f, *(float*)image);
        // A width of 100 over a viewBox 10 wide scales by 10, so 1..3 becomes 10..30.
        Assert.Equal(new[] { 10f, 10f, 30f, 30f }, bounds(shapeAt(image, 0)));
        Module1.nsvgDelete(image);
        image = parse("<svg width='25.4mm' height='2em'></svg>");
        Assert.Equal(96f, *(float*)image, 3);
        // 2em giving 32 means an em is 16 pixels at this point in the parse.
        Assert.Equal(32f, *(float*)((byte*)image + 4), 3);
        Module1.nsvgDelete(image);
    }

    [Fact]
    public void PaintsComeFromGradientsAndStyles() {
        NSVGimage* image = parse("<svg width='200' height='200'><defs><linearGradient id='g'>" +
            "<stop offset='100%' stop-color='#00f'/><stop offset='0' stop-color='red'/></linearGradient>" +
            "<linearGradient id='h' xlink:href='#g' x2='0' y2='1'/></defs>" +
            "<!-- a <rect> in a comment is not drawn -->" +
            "<rect width='10' height='10' fill='url(#h)'/><rect width='10' height='10' style='fill: #00ff00; stroke:blue'/></svg>");
        byte* shape = shapeAt(image, 0);
        Assert.Equal(2, *(shape + 64));
        byte* gradient = (byte*)*(int*)(shape + 68);
        // Gradient h takes its two stops from g through xlink:href. They are written in reverse
        // order, yet the stop at offset 0 (red, with alpha 0xff in the top byte) comes first.
        Assert.Equal(2, *(int*)(gradient + 36));
        Assert.Equal(0xff0000ffu, *(uint*)(gradient + 40));
        Assert.Equal(0f, *(float*)(gradient + 44));
        Assert.Equal(0xffff0000u, *(uint*)(gradient + 48));
        Assert.Equal(1f, *(float*)(gradient + 52));
        shape = shapeAt(image, 1);
        Assert.Equal(1, *(shape + 64));
        Assert.Equal(0xff00ff00u, *(uint*)(shape + 68));
        Assert.Equal(1, *(shape + 72));
        Assert.Equal(0xffff0000u, *(uint*)(shape + 76));
        // The rect inside the comment adds no shape, so the second rect ends the list.
        Assert.Equal(0, *(int*)(shape + 156));
        Module1.nsvgDelete(image);
    }

    [Fact]
    public void AMissingFileGivesNullAndTextThatIsNotSvgNoShapes() {
        fixed (byte* name = Encoding.ASCII.GetBytes("/no/such/file.svg\0"))
        fixed (byte* units = Encoding.ASCII.GetBytes("px\0")) {
            Assert.True(Module1.nsvgParseFromFile((sbyte*)name, (sbyte*)units, 96f) == null);
        }
        NSVGimage* image = parse("just some words, no tags");
        Assert.True(image != null);
        // Text without tags still gives an image, with no shapes.
        Assert.Equal(0, *(int*)((byte*)image + 8));
        Module1.nsvgDelete(image);
    }
}
