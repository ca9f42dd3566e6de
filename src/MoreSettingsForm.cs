/*
 * Builds a light-styled settings dialog with two clickable rows and a close button, and routes
 * every row action through the host passed in. Clicking the autostart row flips the host's current
 * autostart state, then rereads that state to rewrite the row's description.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxveRex {
    // 「设置」：开机自启与隐私政策。
    // 用浅窗（Light）样式。
    internal class MoreSettingsForm : DarkForm {
        protected override bool Light { get { return true; } }
        private Config cfg; private ISettingsHost host;
        private SettingRow rowAutostart;

        public MoreSettingsForm(Config c, ISettingsHost h) : base("设置", 440, 316) {
            cfg = c; host = h;
            rowAutostart = NewRow("\uE7E8", "开机自动启动", "", 24, 60);
            rowAutostart.Activate += (object param0, System.EventArgs param1) => {
                // The new value comes from the host, not from the row text, so each click inverts
                // whatever the host currently reports.
                bool turnOn = !host.AutostartEnabled;
                host.SetAutostartEnabled(turnOn);
                RefreshRows();
            };
            SettingRow rowPrivacy = NewRow("\uEA18", "隐私政策", "数据采集与使用说明", 24, 152);
            rowPrivacy.Activate += (object param0, System.EventArgs param1) => host.OpenPrivacy();

            Button close = BtnSecondary("关闭"); close.SetBounds(24, 248, 392, 46);
            close.Font = new Font("Microsoft YaHei", 11f, FontStyle.Bold);
            close.Click += (object param0, System.EventArgs param1) => Close();
            Controls.Add(close);
            // Needed here because the autostart row was created with an empty description.
            RefreshRows();
        }

        private SettingRow NewRow(string glyph, string title, string desc, int x, int y) {
            SettingRow r = new SettingRow(glyph, title, desc);
            r.Light = true;
            // Rows share one fixed size of 392 by 84, so rows placed at y 60 and 152 leave an 8
            // pixel gap.
            r.SetBounds(x, y, 392, 84);
            Controls.Add(r);
            return r;
        }

        private void RefreshRows() {
            rowAutostart.Desc = host.AutostartEnabled ? "已开启 · 开机后自动后台运行" : "已关闭 · 需手动启动本软件";
        }
    }
}
