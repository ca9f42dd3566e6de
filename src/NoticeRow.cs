/*
 * Draws a rounded card that either shows a notice, with a badge, a date and a title of up to two
 * lines, or shows a placeholder message when no notice is set. SetNotice and SetEmpty swap the
 * state, reset hover and repaint. Hover highlighting and the Activate event only take effect while
 * a notice is present. OnPaint does all the drawing and shrinks the title font to fit before
 * laying out the rows.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxveRex {
    // 弹窗底部的公告行：有公告时展示「本站公告」及其标题与日期，可点击；否则显示空状态文字。
    internal class NoticeRow : Panel {
        private Notice notice;      // 当前公告；null = 空状态行
        private bool hover;
        public event System.EventHandler Activate;
        private string emptyText = "公告加载中…";

        public NoticeRow() {
            BackColor = Color.Transparent;
            // The control is owner-drawn and double buffered, and ResizeRedraw repaints on every
            // size change because the layout is centered on Height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        // 当前公告；null 代表空状态行
        public Notice Notice { get { return notice; } }

        public void SetNotice(Notice n) { notice = n; Cursor = n != null ? Cursors.Hand : Cursors.Default; hover = false; Invalidate(); }
        public void SetEmpty(string text) { notice = null; emptyText = text; Cursor = Cursors.Default; hover = false; Invalidate(); }
        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            Color fill1 = hover ? Color.FromArgb(242, 244, 243) : Color.FromArgb(240, 242, 241);
            Color fill2 = hover ? Color.FromArgb(230, 235, 232) : Color.FromArgb(233, 237, 235);
            // The rectangle is inset by one pixel, and by one more on the far sides, so the border
            // pen stays inside the control.
            Rectangle outer = new Rectangle(1, 1, Width - 3, Height - 3);
            using (var gp = Ui.Round(outer, 12))
            using (var br = new LinearGradientBrush(new Rectangle(0, 0, Math.Max(1, Width), Math.Max(1, Height)), fill1, fill2, 90f)) {
                g.FillPath(br, gp);
            }
            using (var gp = Ui.Round(outer, 12))
            using (var pen = new Pen(hover ? Color.FromArgb(140, 160, 151) : Color.FromArgb(217, 224, 220), hover ? 1.4f : 1f)) {
                g.DrawPath(pen, gp);
            }
            // Draws a 3 by 42 pixel accent bar on the left edge, vertically centered.
            using (var gp = Ui.Round(new Rectangle(1, (Height - 42) / 2, 3, 42), 1))
            using (var acBr = new SolidBrush(Color.FromArgb(157, 175, 165))) {
                g.FillPath(acBr, gp);
            }

            Font f = new Font("Microsoft YaHei", 11.25f, FontStyle.Bold);
            string title = notice != null ? notice.Title : emptyText;
            float availW = Width - 36;
            int titleLines = 1;
            float baseH = f.GetHeight(g);
            if (notice != null) {
                float size = 11.25f;
                float lineH = baseH;
                // Shrinks the bold font by 0.5pt until the wrapped title is at most about two
                // lines tall. From 11.25pt the steps are 10.75, 10.25, 9.75 and 9.25, after which
                // the loop condition stops, so 9.25pt is the smallest size.
                while (size > 9.5f) {
                    SizeF sz = g.MeasureString(title, f, (int)availW);
                    if (sz.Height <= lineH * 2.35f) break;
                    size -= 0.5f;
                    f.Dispose();
                    f = new Font("Microsoft YaHei", size, FontStyle.Bold);
                    lineH = f.GetHeight(g);
                }
                SizeF finalSz = g.MeasureString(title, f, (int)availW);
                // Above 1.35 line heights the title needs a second line, and the title rectangle
                // below is sized from this count.
                if (finalSz.Height > lineH * 1.35f) titleLines = 2;
            }
            float lh = f.GetHeight(g);
            // The block height uses baseH, the 11.25pt line height, so the vertical layout stays
            // fixed even when the title font has shrunk.
            float blockH = 26 + 2 * baseH;
            float topY = (Height - blockH) / 2;
            if (topY < 8) topY = 8;
            float rowTop = Math.Max(4, topY - 4);

            DrawSpeaker(g, 20, (int)Math.Round(rowTop + 1.5f), Color.FromArgb(113, 135, 123));
            string tag = "本站公告";
            using (var tagFont = new Font("Microsoft YaHei", 8.25f, FontStyle.Bold))
            using (var tagBr = new SolidBrush(Color.FromArgb(85, 105, 94)))
            using (var tagFmt = new StringFormat()) {
                // The badge is as wide as the tag text plus 12 pixels of padding, and never
                // narrower than 34.
                int tagW = Math.Max(34, (int)Math.Ceiling(g.MeasureString(tag, tagFont).Width) + 12);
                Rectangle tr = new Rectangle(39, (int)Math.Round(rowTop), tagW, 16);
                using (var gp = Ui.Round(tr, 4))
                using (var badge = new SolidBrush(Color.FromArgb(26, 96, 116, 104))) {
                    g.FillPath(badge, gp);
                }
                tagFmt.Alignment = StringAlignment.Center; tagFmt.LineAlignment = StringAlignment.Center;
                g.DrawString(tag, tagFont, tagBr, tr, tagFmt);
            }
            if (notice != null && notice.Date.Length > 0) {
                using (var fd = new Font("Microsoft YaHei", 8.5f))
                using (var br = new SolidBrush(Color.FromArgb(138, 156, 144)))
                using (var fmt = new StringFormat()) {
                    fmt.Alignment = StringAlignment.Far; fmt.LineAlignment = StringAlignment.Center;
                    // The date is right-aligned in a 120 pixel box that ends 16 pixels from the
                    // right edge, on the same line as the badge.
                    g.DrawString(notice.Date, fd, br, new RectangleF(Width - 16 - 120, rowTop, 120, 16), fmt);
                }
            }
            {
                // LineLimit lays out only whole lines, so a third line is left out rather than
                // cut. The 3 extra pixels of height keep the last intended line from being
                // dropped.
                RectangleF title_rect = new RectangleF(20, topY + 26, availW, titleLines * lh + 3);
                using (var fmt = new StringFormat(StringFormatFlags.LineLimit)) {
                    fmt.Trimming = StringTrimming.None;
                    if (notice != null) {
                        using (var br = new SolidBrush(Color.FromArgb(37, 50, 42))) {
                            g.DrawString(title, f, br, title_rect, fmt);
                        }
                    } else {
                        // The empty-state text uses a smaller regular font but sits inside the
                        // same one-line rectangle, which is sized from the bold font.
                        using (var subtle = new Font("Microsoft YaHei", 10.5f))
                        using (var br = new SolidBrush(Color.FromArgb(145, 160, 151))) {
                            g.DrawString(title, subtle, br, title_rect, fmt);
                        }
                    }
                }
            }
            // The fitting loop may have replaced f, so this disposes whichever font is current.
            f.Dispose();
        }

        // 小喇叭图标。
        private static void DrawSpeaker(Graphics g, int x, int y, Color c) {
            using (var br = new SolidBrush(c)) using (var gp = new GraphicsPath()) {
                // Six points form the speaker body, spanning roughly 8 by 11 pixels from (x, y).
                gp.AddPolygon(new PointF[] {
                    new PointF(x + 0.5f, y + 4.2f), new PointF(x + 3.6f, y + 4.2f),
                    new PointF(x + 8.4f, y + 0.8f), new PointF(x + 8.4f, y + 12.2f),
                    new PointF(x + 3.6f, y + 8.8f), new PointF(x + 0.5f, y + 8.8f) });
                g.FillPath(br, gp);
            }
            using (var pen = new Pen(c, 1.3f)) {
                pen.StartCap = LineCap.Round; pen.EndCap = LineCap.Round;
                // Two arcs of growing size, centered on angle 0, form sound waves to the right of
                // the body.
                g.DrawArc(pen, x + 7.0f, y + 3.4f, 5.0f, 6.2f, -58f, 116f);
                g.DrawArc(pen, x + 6.2f, y + 1.2f, 8.8f, 10.6f, -55f, 110f);
            }
        }

        /// <summary>
        /// Hover is only turned on while a notice is shown, but it is always cleared on leave.
        /// </summary>
        protected override void OnMouseEnter(System.EventArgs e) { if (notice != null) { hover = true; Invalidate(); } base.OnMouseEnter(e); }
        protected override void OnMouseLeave(System.EventArgs e) { hover = false; Invalidate(); base.OnMouseLeave(e); }
        /// <summary>
        /// A click raises Activate only when a notice is shown and a handler is subscribed.
        /// </summary>
        protected override void OnClick(System.EventArgs e) { if (notice != null && Activate != null) Activate(this, System.EventArgs.Empty); base.OnClick(e); }
    }
}
