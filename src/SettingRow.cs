/*
 * Paints a clickable card row entirely in OnPaint: a rounded card, an accent glyph on the left,
 * and a bold title above a smaller description, all in the palette chosen by Light. Mouse enter
 * and leave switch the hover fill and accent border and request a redraw; a click raises Activate.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxveRex {
    // 设置窗口里可点击的一行：左侧图标，标题及其下方的说明；点击时触发 Activate。
    internal class SettingRow : Panel {
        private string glyph, title, desc;
        private bool hover;
        /// <summary>
        /// This is a plain field that triggers no repaint, so set it before the row is first shown.
        /// </summary>
        public bool Light;
        public event System.EventHandler Activate;

        public SettingRow(string glyph, string title, string desc) {
            this.glyph = glyph; this.title = title; this.desc = desc;
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
            // The row paints itself in full with double buffering, so hover redraws do not flicker
            // and resizing repaints the whole card.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        // 说明文字；赋值后重画。
        public string Desc { get { return desc; } set { desc = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            Color fill = hover ? (Light ? UiL.Hover : Ui.Hover) : (Light ? UiL.Card : Ui.Card);
            Color border = Light ? UiL.Border : Ui.Border;
            // Same inset as NoticeRow, so the 1.4px hover border is not clipped.
            Rectangle outer = new Rectangle(1, 1, Width - 3, Height - 3);
            // For a 300×72 row the path runs from 1 to 298 across and from 1 to 70 down, which
            // leaves a pixel of margin on every side for the thicker hover pen.
            using (var gp = Ui.Round(outer, 12))
            using (var br = new SolidBrush(fill))
            using (var pen = new Pen(hover ? (Light ? UiL.Accent : Ui.Accent) : border, hover ? 1.4f : 1f)) {
                g.FillPath(br, gp);
                g.DrawPath(pen, gp);
            }
            using (var gf = new Font("Segoe MDL2 Assets", 16f))
            using (var br = new SolidBrush(Light ? UiL.Accent : Ui.Accent)) {
                // With Height 72 the glyph sits at y 24, the title at 12 and the description at
                // 39, which keeps all three around the vertical middle.
                g.DrawString(glyph, gf, br, 20, (Height - 24) / 2f);
            }
            using (var tf = new Font("Microsoft YaHei", 11f, FontStyle.Bold))
            using (var br = new SolidBrush(Light ? UiL.Text : Ui.Text)) {
                g.DrawString(title, tf, br, 62, Height / 2f - 24);
            }
            using (var df = new Font("Microsoft YaHei", 9f))
            using (var br = new SolidBrush(Light ? UiL.Sub : Ui.Sub)) {
                g.DrawString(desc, df, br, 62, Height / 2f + 3);
            }
        }

        protected override void OnMouseEnter(System.EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(System.EventArgs e) { hover = false; Invalidate(); base.OnMouseLeave(e); }
        /// <summary>
        /// Activate fires before base.OnClick, so its handlers run ahead of any Click subscribers.
        /// </summary>
        protected override void OnClick(System.EventArgs e) { if (Activate != null) Activate(this, System.EventArgs.Empty); base.OnClick(e); }
    }
}
