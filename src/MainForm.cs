/*
 * Runs the tray icon and a small dark popup. The icon or the first menu item shows the popup,
 * closing it only hides it, and the second menu item removes the icon and ends the message loop.
 * Each time the popup becomes visible it fetches a notice from server_url asynchronously and hands
 * NoticeRow either a notice or an empty-state message. As ISettingsHost it keeps autostart in the
 * current user's Run key.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Microsoft.Win32;

namespace IxveRex {
    // 主界面：点托盘图标弹出的深色小窗，也是「设置」的宿主。关闭只隐藏到托盘，托盘菜单「退出」才结束程序。
    internal class MainForm : DarkForm, ISettingsHost {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Autostart is detected by this value name alone, so a value written under another
        /// assembly name is not seen.
        /// </summary>
        private static readonly string RunName = typeof(MainForm).Assembly.GetName().Name;
        private Config cfg;
        private NoticeRow noticeRow;
        internal NotifyIcon tray;

        public MainForm(Config c) : base("电脑使用统计", 380, 268) {
            cfg = c;
            StartPosition = FormStartPosition.CenterScreen;

            Button hide = BtnSecondary("—"); hide.SetBounds(326, 14, 38, 30);
            // Close() reports CloseReason.UserClosing, so OnFormClosing turns this button into a
            // hide.
            hide.Click += (object param0, System.EventArgs param1) => Close();
            Controls.Add(hide);

            Button settings = BtnSecondary("设置"); settings.SetBounds(24, 72, 332, 44);
            settings.Click += (object param0, System.EventArgs param1) => {
                using (var f = new MoreSettingsForm(cfg, this)) f.ShowDialog(this);
            };
            Controls.Add(settings);

            noticeRow = new NoticeRow(); noticeRow.SetBounds(16, 160, 348, 92);
            noticeRow.Activate += (object param0, System.EventArgs param1) => Ui.OpenUrl(noticeRow.Notice.Url);
            Controls.Add(noticeRow);

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Renderer = new TrayMenuRenderer();
            menu.Items.Add("打开主界面", null, (object param0, System.EventArgs param1) => ShowPopup());
            // Hiding the icon before Application.Exit takes it out of the notification area before
            // the loop ends.
            menu.Items.Add("退出", null, (object param0, System.EventArgs param1) => { tray.Visible = false; Application.Exit(); }).ForeColor = TrayMenuColorTable.Red;
            tray = new NotifyIcon();
            tray.Icon = SystemIcons.Application; tray.Text = Text; tray.ContextMenuStrip = menu;
            tray.MouseClick += new MouseEventHandler((object param0, MouseEventArgs param1) => { if (param1.Button == MouseButtons.Left) ShowPopup(); });
            tray.Visible = true;
            Disposed += (object param0, System.EventArgs param1) => tray.Dispose();
        }

        private void ShowPopup() { Show(); Activate(); }

        // 用户关闭只隐藏；Application.Exit 时照常关闭。
        protected override void OnFormClosing(FormClosingEventArgs e) {
            // Application.Exit closes with CloseReason.ApplicationExitCall, which skips this
            // branch and lets the form really close.
            if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); }
            base.OnFormClosing(e);
        }

        // 每次弹出都重新读取公告。
        protected override void OnVisibleChanged(System.EventArgs e) {
            base.OnVisibleChanged(e);
            // This runs on every change to visible, including the first Show; hiding fetches
            // nothing.
            if (Visible) LoadNotice();
        }

        // 异步请求 /api/notice，不占界面线程；完成事件回到界面线程，再交给 NoticeRow。
        private void LoadNotice() {
            WebClient wc = new WebClient();
            wc.Encoding = Encoding.UTF8;
            wc.DownloadStringCompleted += (object param0, DownloadStringCompletedEventArgs param1) => {
                wc.Dispose();
                Dictionary<string, object> d = null;
                bool failed = param1.Error != null;
                // A blank body skips parsing and leaves d null, so the title reads empty and the
                // row shows 暂无公告. Bad JSON or a network error shows 公告加载失败. A non-empty title
                // becomes a Notice.
                if (!failed && !string.IsNullOrWhiteSpace(param1.Result)) {
                    try { d = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(param1.Result); } catch { failed = true; }
                }
                if (failed) noticeRow.SetEmpty("公告加载失败");
                else if (Field(d, "title").Length == 0) noticeRow.SetEmpty("暂无公告");
                else noticeRow.SetNotice(new Notice { Title = Field(d, "title"), Date = Field(d, "date"), Url = Field(d, "url") });
            };
            // TrimEnd drops every trailing slash, so the result has exactly one slash before
            // api/notice. An empty or relative server_url makes the Uri constructor throw before
            // any request starts.
            wc.DownloadStringAsync(new System.Uri(cfg.server_url.TrimEnd('/') + "/api/notice"));
        }

        // JSON 里缺失或为 null 的字段读作空串。
        private static string Field(Dictionary<string, object> d, string key) {
            object v;
            // Values that are not strings come back through ToString, so a number 5 reads as "5".
            return d != null && d.TryGetValue(key, out v) && v != null ? v.ToString() : "";
        }

        // 开机自启：HKCU 的 Run 下以程序集命名的值。
        public bool AutostartEnabled {
            get { using (RegistryKey k = Registry.CurrentUser.OpenSubKey(RunKey)) return k != null && k.GetValue(RunName) != null; }
        }
        public void SetAutostartEnabled(bool on) {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(RunKey)) {
                // The path is quoted so an executable path with spaces stays one command. The
                // false passed to DeleteValue means a missing value is not an error.
                if (on) k.SetValue(RunName, "\"" + Application.ExecutablePath + "\"");
                else k.DeleteValue(RunName, false);
            }
        }
        public void OpenPrivacy() { using (var f = new PrivacyForm(cfg, true)) f.ShowDialog(); }
    }
}
