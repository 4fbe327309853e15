/*
 * Shows an SVG file's outlines in a window. The open button passes the chosen file to drawFile,
 * which parses it through Module1 and stores each shape's flattened paths and colour in Module1's
 * two globals. It then rasterises those globals into a bitmap for the picture box. loadShapes
 * walks the parsed image by byte offset, and flattenPath turns each path's cubic segments into
 * point lists. showShapes paints a white w by h colour buffer, draws each shape's paths in its
 * colour and copies the buffer into a 24-bit bitmap. The parsed image is deleted before drawing,
 * so only the globals carry the shapes onward, and each load replaces them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

namespace CppCLR_WinformsProjekt {
    /// <summary>
    /// The main window: an open button above a picture box that shows the drawing.
    /// </summary>
    public class Form1 : Form {
        /// <summary>
        /// Tests read pictureBox and its Image directly to check the drawn bitmap.
        /// </summary>
        internal Button openButton;
        internal PictureBox pictureBox;

        public Form1() {
            InitializeComponent();
        }

        /// <summary>
        /// The picture box is added first and the button last, so the fill-docked picture box is
        /// laid out after the top-docked button and takes only the space left below it.
        /// </summary>
        private void InitializeComponent() {
            openButton = new Button();
            pictureBox = new PictureBox();
            SuspendLayout();
            openButton.Dock = DockStyle.Top;
            openButton.Name = "openButton";
            openButton.Text = "Open";
            openButton.Click += new EventHandler(openButton_Click);
            pictureBox.Dock = DockStyle.Fill;
            pictureBox.BackColor = System.Drawing.Color.White;
            pictureBox.Name = "pictureBox";
            ClientSize = new Size(800, 600);
            Controls.Add(pictureBox);
            Controls.Add(openButton);
            Name = "Form1";
            Text = "Form1";
            ResumeLayout(false);
        }

        private void openButton_Click(object sender, EventArgs e) {
            using (var dialog = new OpenFileDialog()) {
                dialog.Filter = "SVG files (*.svg)|*.svg";
                // Because of short-circuiting, drawFile runs only after the user confirms a file,
                // and a cancelled dialog shows nothing. The message appears only when drawFile
                // returns false, in which case the old picture stays.
                if (dialog.ShowDialog(this) == DialogResult.OK && !drawFile(dialog.FileName)) {
                    MessageBox.Show(this, "Nothing could be drawn from " + dialog.FileName + ".", Text);
                }
            }
        }

        /// <summary>
        /// Loads the file's shapes into the module's globals and shows their outlines, each in its
        /// stroke colour, else its fill colour, else black, on white. False, with the picture left
        /// as it was, when the file cannot be read or gives no size or no shape.
        /// </summary>
        internal unsafe bool drawFile(string fileName) {
            // name is a native string built from the path and destroyed right after parsing, since
            // the parser reads its text only during the call.
            std.de name;
            NSVGimage* image;
            Module1.stringInit(&name);
            // Both byte arrays get an explicit NUL terminator because the native side reads them
            // as C strings.
            fixed (byte* text = Encoding.Default.GetBytes(fileName + "\0"))
            fixed (byte* units = Encoding.ASCII.GetBytes("px\0")) {
                Module1.stringAssign(&name, (sbyte*)text);
                // Parsing runs inside the fixed block, while text and units are still pinned.
                image = Module1.nsvgParseFromFile(Module1.stringData(&name), (sbyte*)units, 96.0f);
            }
            Module1.stringDestroy(&name);
            // A null image means the file could not be read or parsed; nothing has been changed
            // yet, so the picture stays.
            if (image == null) {
                return false;
            }
            // Width and height are the image's first two floats, rounded up, so a width of 19.2
            // becomes 20 pixels.
            int w = (int)Math.Ceiling(*(float*)image);
            int h = (int)Math.Ceiling(*(float*)((byte*)image + 4));
            // The int at offset 8 is the first shape pointer that loadShapes follows, so zero
            // means no shapes. The image is deleted on this path too.
            if (w <= 0 || h <= 0 || *(int*)((byte*)image + 8) == 0) {
                Module1.nsvgDelete(image);
                return false;
            }
            // The pinned globals give the helpers stable addresses. loadShapes copies everything
            // it needs out of the image, which is why the image can be deleted before showShapes
            // runs.
            fixed (std.ShapeVector* shapes = &Module1.loadedShapes)
            fixed (std.UintVector* colors = &Module1.shapeColors) {
                loadShapes(image, shapes, colors);
                Module1.nsvgDelete(image);
                showShapes(shapes, colors, w, h);
            }
            return true;
        }

        /// <summary>
        /// Both vectors are cleared first, then one path list and one colour are pushed per shape,
        /// in file order, so index i of shapes and of colours always belongs to the same shape.
        /// Shapes are linked by the pointer at offset 156 and paths by the pointer at offset 28,
        /// and each list ends at null.
        /// </summary>
        private static unsafe void loadShapes(NSVGimage* image, std.ShapeVector* shapes, std.UintVector* colors) {
            Module1.shapesClear(shapes);
            Module1.uintClear(colors);
            for (byte* shape = (byte*)*(int*)((byte*)image + 8); shape != null; shape = (byte*)*(int*)(shape + 156)) {
                std.PathVector paths;
                Module1.pathsInit(&paths);
                for (byte* path = (byte*)*(int*)(shape + 152); path != null; path = (byte*)*(int*)(path + 28)) {
                    std.PointVector points;
                    Module1.pointsInit(&points);
                    flattenPath(path, &points);
                    // pathsPushBack copies the points into a buffer of its own, as the vector
                    // tests check, so the local can be destroyed at once.
                    Module1.pathsPushBack(&paths, &points);
                    Module1.pointsDestroy(&points);
                }
                Module1.shapesPushBack(shapes, &paths);
                // A colour paint (1) of the stroke @72, else of the fill @64, else black.
                uint color = *(shape + 72) == 1 ? *(uint*)(shape + 76) : *(shape + 64) == 1 ? *(uint*)(shape + 68) : 0u;
                Module1.uintPushBack(colors, &color);
            }
        }

        /// <summary>
        /// The path's first point, then each cubic segment's end point where the segment is
        /// straight, else 16 points along it.
        /// </summary>
        private static unsafe void flattenPath(byte* path, std.PointVector* points) {
            // The point array is read as pairs of floats, and neighbouring segments share their
            // end points. With 7 points, the segments are 0 to 3 and 3 to 6.
            Point* pts = (Point*)*(int*)path;
            int count = *(int*)(path + 4);
            Module1.pointsPushBack(points, pts);
            // The condition i + 3 < count keeps whole segments only. With count 7, i takes 0 and
            // 3, and stops at 6 because 9 is not below 7; points left after the last whole segment
            // are ignored.
            for (int i = 0; i + 3 < count; i += 3) {
                Point* start = pts + i;
                if (Module1.isStraightLine(start, start + 1, start + 2, start + 3)) {
                    Module1.pointsPushBack(points, start + 3);
                    continue;
                }
                // The steps skip t = 0, which is the point already pushed, and end at t = 1, the
                // segment's end point.
                for (int step = 1; step <= 16; ++step) {
                    Point pt;
                    Module1.bezierPoint(start, start + 1, start + 2, start + 3, step / 16.0, &pt);
                    Module1.pointsPushBack(points, &pt);
                }
            }
        }

        /// <summary>
        /// The buffer is row-major, with index y * w + x, and every pixel starts white before any
        /// shape is drawn.
        /// </summary>
        private unsafe void showShapes(std.ShapeVector* shapes, std.UintVector* colors, int w, int h) {
            std.ColorVector data;
            std._Value_init_tag tag;
            Module1.colorsInit(&data);
            Module1.colorsResize(&data, (uint)(w * h), &tag);
            for (uint i = 0u; i < (uint)(w * h); ++i) {
                Module1.makeColor(Module1.colorAt(&data, i), 255, 255, 255);
            }
            for (uint i = 0u; i < Module1.pathListCount(shapes); ++i) {
                uint rgb = *Module1.uintAt(colors, i);
                Color c;
                // The stored colour keeps red in its lowest byte, green in the next and blue in
                // the third; the top byte is ignored. For example, 0x0000ff gives red 255, green
                // 0, blue 0.
                Module1.makeColor(&c, (int)(rgb & 0xffu), (int)(rgb >> 8 & 0xffu), (int)(rgb >> 16 & 0xffu));
                Module1.drawPaths(Module1.pathListAt(shapes, i), &c, &data, w, h);
            }
            // Rows of a 24-bit bitmap are padded to Stride bytes, so each row starts at Scan0 + y
            // * Stride. With w 10, a row holds 30 bytes of pixels, but Stride is 32.
            var bitmap = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (int y = 0; y < h; ++y) {
                byte* row = (byte*)bits.Scan0 + y * bits.Stride;
                for (int x = 0; x < w; ++x) {
                    byte* pixel = (byte*)Module1.colorAt(&data, (uint)(y * w + x));
                    // The bitmap keeps blue, green, red.
                    *(row + x * 3) = *(pixel + 2);
                    *(row + x * 3 + 1) = *(pixel + 1);
                    *(row + x * 3 + 2) = *pixel;
                }
            }
            bitmap.UnlockBits(bits);
            Module1.colorsDestroy(&data);
            // The new image is set before the old one is disposed, so the picture box never holds
            // a disposed image.
            Image old = pictureBox.Image;
            pictureBox.Image = bitmap;
            old?.Dispose();
        }
    }
}
