using System;
using System.Drawing;
using System.Windows.Forms;

namespace CppCLR_WinformsProjekt {
    /// <summary>
    /// The main window: an open button above a picture box that shows the drawing.
    /// </summary>
    public class Form1 : Form {
        internal Button openButton;
        internal PictureBox pictureBox;

        public Form1() {
            InitializeComponent();
        }

        private void InitializeComponent() {
            openButton = new Button();
            pictureBox = new PictureBox();
            SuspendLayout();
            openButton.Dock = DockStyle.Top;
            openButton.Name = "openButton";
            openButton.Text = "Open";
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
    }
}
