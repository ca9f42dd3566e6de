/*
 * Keeps the dark palette in Ui and the light one in UiL under matching member names, so callers
 * choose with Light ? UiL.X : Ui.X. It also holds two helpers: Round builds rounded-rectangle
 * paths for filling and outlining, and OpenUrl hands http and https links to the shell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxveRex {
    // 深色主题的配色与绘制工具。
    internal static class Ui {
        public static readonly Color Bg = Color.FromArgb(30, 35, 32);
        public static readonly Color Card = Color.FromArgb(43, 50, 46);
        public static readonly Color Hover = Color.FromArgb(54, 63, 58);
        public static readonly Color Border = Color.FromArgb(66, 77, 71);
        public static readonly Color Text = Color.FromArgb(231, 237, 233);
        public static readonly Color Sub = Color.FromArgb(150, 164, 156);
        public static readonly Color Accent = Color.FromArgb(76, 175, 116);

        // 圆角矩形路径；调用方负责释放。
        public static GraphicsPath Round(Rectangle r, int radius) {
            // Each corner arc sits in a square of side 2·radius, and the four arcs run clockwise
            // from the top-left at 180°. Radius 12 gives 24×24 corner boxes, and a rectangle
            // smaller than 24 in either dimension makes opposite corners overlap.
            int d = radius * 2;
            GraphicsPath gp = new GraphicsPath();
            gp.AddArc(r.X, r.Y, d, d, 180f, 90f);
            gp.AddArc(r.Right - d, r.Y, d, d, 270f, 90f);
            gp.AddArc(r.Right - d, r.Bottom - d, d, d, 0f, 90f);
            gp.AddArc(r.X, r.Bottom - d, d, d, 90f, 90f);
            gp.CloseFigure();
            return gp;
        }

        public static void OpenUrl(string url) {
            // Any other scheme returns silently and a failed launch is swallowed, so callers get
            // no signal either way.
            if (!(url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                  || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))) return;
            try { System.Diagnostics.Process.Start(url); } catch { }
        }
    }

    // 浅色主题（设置、隐私窗口）的配色。
    internal static class UiL {
        public static readonly Color Bg = Color.FromArgb(247, 250, 248);
        public static readonly Color Card = Color.FromArgb(255, 255, 255);
        public static readonly Color Hover = Color.FromArgb(236, 244, 238);
        public static readonly Color Border = Color.FromArgb(216, 230, 219);
        public static readonly Color Text = Color.FromArgb(27, 43, 33);
        public static readonly Color Sub = Color.FromArgb(112, 128, 118);
        public static readonly Color Accent = Color.FromArgb(35, 122, 73);
        public static readonly Color InputBg = Color.FromArgb(255, 255, 255);
    }
}
