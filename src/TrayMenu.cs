/*
 * Styles the tray context menu flat and light. A color table supplies white backgrounds, one flat
 * hover color and a soft border, and a renderer uses that table while painting the background,
 * border and item text itself. UpdateInfo is a plain data holder whose string fields start empty
 * rather than null.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxveRex {
    internal class UpdateInfo { public bool ok; public string err = ""; public string ver = ""; public string url = ""; public string name = "", sha256 = ""; }

    // 托盘菜单避免系统多层灰白嵌套，保持和网站卡片一致的浅色材质。
    internal class TrayMenuColorTable : ProfessionalColorTable {
        public static readonly Color Bg = Color.FromArgb(255, 255, 255);
        public static readonly Color Hover = Color.FromArgb(226, 238, 228);
        public static readonly Color Border = Color.FromArgb(216, 230, 219);
        public static readonly Color Text = Color.FromArgb(27, 43, 33);
        public static readonly Color Disabled = Color.FromArgb(151, 166, 155);
        public static readonly Color Accent = Color.FromArgb(35, 122, 73);
        public static readonly Color Red = Color.FromArgb(214, 69, 69);
        public static readonly Color Separator = Color.FromArgb(227, 237, 229);
        public override Color ToolStripDropDownBackground { get { return Bg; } }
        /// <summary>
        /// The image margin uses the background color at all three gradient stops, so no separate
        /// margin strip shows.
        /// </summary>
        public override Color ImageMarginGradientBegin { get { return Bg; } }
        public override Color ImageMarginGradientMiddle { get { return Bg; } }
        public override Color ImageMarginGradientEnd { get { return Bg; } }
        public override Color MenuBorder { get { return Border; } }
        public override Color MenuItemBorder { get { return Hover; } }
        /// <summary>
        /// The selection color and both selection gradient stops share Hover, which gives a flat,
        /// non-gradient highlight.
        /// </summary>
        public override Color MenuItemSelected { get { return Hover; } }
        public override Color MenuItemSelectedGradientBegin { get { return Hover; } }
        public override Color MenuItemSelectedGradientEnd { get { return Hover; } }
        public override Color SeparatorDark { get { return Separator; } }
        public override Color SeparatorLight { get { return Separator; } }
    }

    internal class TrayMenuRenderer : ToolStripProfessionalRenderer {
        public TrayMenuRenderer() : base(new TrayMenuColorTable()) { }
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
            // Disabled items use the muted gray, and an item whose ForeColor was changed from the
            // default keeps that color. All other items use the standard text color.
            if (!e.Item.Enabled) e.TextColor = TrayMenuColorTable.Disabled;
            else if (e.Item.ForeColor != Control.DefaultForeColor) e.TextColor = e.Item.ForeColor;
            else e.TextColor = TrayMenuColorTable.Text;
            base.OnRenderItemText(e);
        }
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
            // Replaces the base gradient with a solid fill.
            using (SolidBrush br = new SolidBrush(TrayMenuColorTable.Bg)) e.Graphics.FillRectangle(br, e.AffectedBounds);
        }
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
            // The rectangle ends one pixel short of the width and height, so its right and bottom
            // edges land inside the strip.
            using (Pen pen = new Pen(TrayMenuColorTable.Border)) e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1));
        }
    }
}
