/*
 * Drives Form1 directly. One test shows the window and finds its button and picture box. The other
 * writes a small SVG and a plain-text file to temporary paths and draws the SVG through drawFile,
 * then inspects the bitmap and the shapes global. It then checks that the text file fails and
 * leaves the picture as it was.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class Form1Tests {
    [Fact]
    public void Form1ComesUpWithItsControls() {
        using (var form = new CppCLR_WinformsProjekt.Form1()) {
            form.Show();
            Application.DoEvents();
            Assert.True(form.Visible);
            Assert.Contains(form.Controls.OfType<Button>(), b => b.Text == "Open" && b.Visible);
            Assert.Single(form.Controls.OfType<PictureBox>());
        }
    }

    [Fact]
    public unsafe void DrawingAFileShowsItsOutlinesInTheShapesColoursAndAFileThatIsNotSvgLeavesThePicture() {
        string svg = Path.GetTempFileName();
        string text = Path.GetTempFileName();
        // The rect has both stroke and fill, so it is drawn red. The line has only a fill, so it
        // is drawn lime. The circle has fill none and no stroke, so it falls back to black. That
        // makes three shapes, hence a pathListCount of 3.
        File.WriteAllText(svg, "<svg width='20' height='10'><rect x='2' y='2' width='10' height='5' stroke='red' fill='blue'/>" +
            "<line x1='15' y1='1' x2='15' y2='8' fill='#00ff00'/><circle cx='5' cy='5' r='1' fill='none'/></svg>");
        File.WriteAllText(text, "not an svg");
        using (var form = new CppCLR_WinformsProjekt.Form1()) {
            Assert.True(form.drawFile(svg));
            var bitmap = (Bitmap)form.pictureBox.Image;
            Assert.Equal(new Size(20, 10), bitmap.Size);
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), bitmap.GetPixel(12, 5).ToArgb());
            // (7,4) lies inside the rectangle, and only outlines are drawn, so it stays white.
            Assert.Equal(System.Drawing.Color.White.ToArgb(), bitmap.GetPixel(7, 4).ToArgb());
            Assert.Equal(System.Drawing.Color.Lime.ToArgb(), bitmap.GetPixel(15, 4).ToArgb());
            // (6,5) lies on the circle's outline, at radius 1 around (5,5).
            Assert.Equal(System.Drawing.Color.Black.ToArgb(), bitmap.GetPixel(6, 5).ToArgb());
            fixed (std.ShapeVector* shapes = &Module1.loadedShapes) {
                Assert.Equal(3u, Module1.pathListCount(shapes));
            }
            // A file that is not SVG must make drawFile fail before it touches the picture box.
            Assert.False(form.drawFile(text));
            Assert.Same(bitmap, form.pictureBox.Image);
        }
        File.Delete(svg);
        File.Delete(text);
    }
}
