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
}
