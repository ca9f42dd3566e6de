/*
 * Gives borderless windows a shared look. The constructor removes the system frame, sets the
 * client size and picks the dark or light palette through Light. OnPaint then draws the title and
 * the outline that the missing frame would give. Subclasses make buttons through BtnPrimary or
 * BtnSecondary, which share one flat style and font and differ only in colors.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxveRex {
    // 无边框窗口的基类：标题画在顶部约 56px 的区域里，内容从其下方开始。
    // Light 为 false 用深色配色（Ui），为 true 用浅色配色（UiL）。
    internal class DarkForm : Form {
        /// <summary>
        /// This is read from the base constructor, before a subclass's constructor body runs, so an
        /// override must return a value that does not depend on fields that body assigns.
        /// </summary>
        protected virtual bool Light { get { return false; } }
        private string title;

        public DarkForm(string title, int w, int h) {
            this.title = title;
            Text = title;
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(w, h);
            BackColor = Light ? UiL.Bg : Ui.Bg;
            ForeColor = ThText;
        }

        protected Color ThText { get { return Light ? UiL.Text : Ui.Text; } }
        protected Color ThAccent { get { return Light ? UiL.Accent : Ui.Accent; } }
        private Color ThBorder { get { return Light ? UiL.Border : Ui.Border; } }

        protected Button BtnPrimary(string text) { return Btn(text, ThAccent, Color.White); }
        protected Button BtnSecondary(string text) { return Btn(text, Light ? UiL.Card : Ui.Card, ThText); }

        private Button Btn(string text, Color back, Color fore) {
            Button b = new Button();
            b.Text = text;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderColor = ThBorder;
            b.BackColor = back; b.ForeColor = fore;
            b.Font = new Font("Microsoft YaHei", 10.5f);
            b.Cursor = Cursors.Hand;
            return b;
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            using (var f = new Font("Microsoft YaHei", 13f, FontStyle.Bold))
            using (var br = new SolidBrush(ThText)) {
                g.DrawString(title, f, br, 20, 16);
            }
            // 无边框窗口自己画一像素的外框。
            using (var pen = new Pen(ThBorder)) {
                // DrawRectangle covers width plus one pixels, so the minus one keeps the right and
                // bottom edges visible; at 380×268 the outline spans 0..379 and 0..267.
                g.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
