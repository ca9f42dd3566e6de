/*
 * Drives the forms on the test thread without Application.Run. Answer clicks buttons in modal
 * dialogs from Application.Idle, WaitFor pumps messages until a condition holds, and reflection
 * calls the protected OnClick and OnLinkClicked handlers. Launches detects URL openings by
 * planting a shell script where Process.Start looks, so these tests need a Unix host with /bin/sh
 * and chmod. The facts cover consent, the privacy link, the tray, notices from a local
 * HttpListener and both settings rows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace IxveRex.Tests {
    public class AppTests {
        public AppTests() {
            // Application.Run installs this in the program; the notice's download completes through it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        static Config NewConfig(string url) { Config c = new Config(); c.server_url = url; return c; }

        // Raises the control's own OnClick, as a mouse click does.
        static void Click(Control c) { typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty }); }

        // Clicks the button with this text in the next dialog that shows it; returns the handler so a test can drop it.
        static EventHandler Answer(string text, Action<Form> seen = null) {
            // ShowDialog runs its own message loop, which raises Idle. The handler unsubscribes
            // before clicking so it answers just one dialog, and it passes over hidden forms.
            EventHandler h = null;
            h = (object param0, EventArgs param1) => {
                foreach (Form f in Application.OpenForms) {
                    Button b = f.Controls.OfType<Button>().FirstOrDefault(c => c.Text == text);
                    if (b != null && f.Visible) { Application.Idle -= h; if (seen != null) seen(f); b.PerformClick(); return; }
                }
            };
            Application.Idle += h;
            return h;
        }

        static void WaitFor(Func<bool> done) {
            Stopwatch sw = Stopwatch.StartNew();
            // Pumps messages so posted callbacks such as the notice download's completion can run,
            // polling every 20 ms for at most 10 seconds before the final assert.
            while (!done() && sw.ElapsedMilliseconds < 10000) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.True(done());
        }

        /// <summary>
        /// Reads the private emptyText field of NoticeRow to check which empty-state message is
        /// shown.
        /// </summary>
        static string EmptyText(NoticeRow row) { return (string)typeof(NoticeRow).GetField("emptyText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row); }

        // Mono's Process.Start first tries a URL as a program path under the working directory, so a
        // script placed at that path records the launch.
        static bool Launches(string url, Action click) {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The slashes in the URL turn into nested folders under a fresh temp directory, and
            // its last segment becomes the script, which touches the mark file when run.
            string script = Path.Combine(dir, url), mark = Path.Combine(dir, "launched");
            Directory.CreateDirectory(Path.GetDirectoryName(script));
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + mark + "'\n");
            Process.Start("chmod", "+x '" + script + "'").WaitForExit();
            string old = Environment.CurrentDirectory;
            // Process.Start resolves the relative path against the working directory, which is
            // restored even if the click throws.
            Environment.CurrentDirectory = dir;
            try { click(); } finally { Environment.CurrentDirectory = old; }
            // Launching is asynchronous, so the mark file is polled for up to three seconds.
            Stopwatch sw = Stopwatch.StartNew();
            while (!File.Exists(mark) && sw.ElapsedMilliseconds < 3000) Thread.Sleep(50);
            return File.Exists(mark);
        }

        static void ClickLink(LinkLabel link) {
            // Fires the first link as if it were clicked, through the protected OnLinkClicked.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        [Fact]
        public void FirstRunConsent_AgreeIsSaved_ExitIsNot_LaterStartsSkipTheDialog() {
            string path = Path.GetTempFileName();
            NewConfig("http://127.0.0.1:1").Save(path);

            // Answer queues its click before Consent opens the dialog, because ShowDialog blocks
            // until the dialog is answered.
            Answer("退出");
            Assert.False(Program.Consent(Config.Load(path), path));
            Assert.False(Config.Load(path).privacy_agreed);

            Answer("同意并继续");
            Assert.True(Program.Consent(Config.Load(path), path));
            Config saved = Config.Load(path);
            Assert.True(saved.privacy_agreed);
            Assert.Equal("http://127.0.0.1:1", saved.server_url);

            // A dialog here would be answered 退出 and the start refused.
            EventHandler guard = Answer("退出");
            // The finally removes the guard, which stays subscribed when no dialog appears and
            // would otherwise answer a dialog in a later test.
            try { Assert.True(Program.Consent(saved, path)); } finally { Application.Idle -= guard; }
        }

        [Fact]
        public void PrivacyLink_OpensServerPrivacyPage_HttpOnly() {
            using (PrivacyForm f = new PrivacyForm(NewConfig("http://127.0.0.1:9/"))) {
                LinkLabel link = f.Controls.OfType<LinkLabel>().Single();
                // A base URL with a trailing slash is expected to open its privacy page with a
                // single slash, and a file URL must launch nothing.
                Assert.True(Launches("http://127.0.0.1:9/privacy", () => ClickLink(link)));
            }
            using (PrivacyForm f = new PrivacyForm(NewConfig("file:///tmp"))) {
                LinkLabel link = f.Controls.OfType<LinkLabel>().Single();
                Assert.False(Launches("file:///tmp/privacy", () => ClickLink(link)));
            }
        }

        [Fact]
        public void Tray_MenuDrawnByTrayMenuRenderer_ClosingOnlyHides_OpenShowsAgain() {
            using (MainForm popup = new MainForm(NewConfig("http://127.0.0.1:1"))) {
                popup.Show();
                ContextMenuStrip menu = popup.tray.ContextMenuStrip;
                Assert.IsType<TrayMenuRenderer>(menu.Renderer);
                Assert.Equal(new[] { "打开主界面", "退出" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(TrayMenuColorTable.Red, menu.Items[1].ForeColor);

                // PerformClick goes through Close, so this checks that the UserClosing path hides
                // the form rather than disposing it.
                popup.Controls.OfType<Button>().Single(b => b.Text == "—").PerformClick();
                Assert.False(popup.Visible);
                menu.Items[0].PerformClick();
                Assert.True(popup.Visible);
            }
        }

        [Fact]
        public void Notice_LoadedEachShowing_EmptyAndFailedStates_ClickOpensItsUrl() {
            // Binding port 0 lets the OS choose a free port, and the probe is stopped so that
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0); probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string body = "{\"title\": \"系统维护通知\", \"date\": \"2026-12-01\", \"url\": \"" + url + "/n\"}";
            HttpListener http = new HttpListener(); http.Prefixes.Add(url + "/"); http.Start();
            // Answers every request with whatever body holds at that moment, so reassigning body
            // below changes later responses. http.Stop makes GetContext throw, which ends the
            // loop, and the thread is a background thread so it never holds the process open.
            new Thread(() => {
                try {
                    while (true) {
                        HttpListenerContext ctx = http.GetContext();
                        byte[] b = Encoding.UTF8.GetBytes(body);
                        ctx.Response.OutputStream.Write(b, 0, b.Length); ctx.Response.Close();
                    }
                } catch { }
            }) { IsBackground = true }.Start();

            using (MainForm popup = new MainForm(NewConfig(url))) {
                NoticeRow row = popup.Controls.OfType<NoticeRow>().Single();
                popup.Show();
                // Show triggers the first fetch, and the wait pumps messages until its completion
                // sets the notice.
                WaitFor(() => row.Notice != null);
                Assert.Equal("系统维护通知", row.Notice.Title);
                Assert.Equal("2026-12-01", row.Notice.Date);
                Assert.True(Launches(url + "/n", () => Click(row)));

                body = "";
                // Hiding and showing again triggers a fresh fetch, this time of an empty body.
                popup.Hide(); popup.Show();
                WaitFor(() => EmptyText(row) == "暂无公告");
                Assert.Null(row.Notice);

                // With the listener stopped the request fails, and the row must then neither hold
                // a notice nor open the old URL when clicked.
                http.Stop();
                popup.Hide(); popup.Show();
                WaitFor(() => EmptyText(row) == "公告加载失败");
                Assert.False(Launches(url + "/n", () => Click(row)));
            }
        }

        [Fact]
        public void Settings_AutostartRowTurnsRunValueOnThenOff() {
            const string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
            object before;
            // Saves and removes any existing value first so the row starts in the off state; the
            // finally puts the value back.
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(runKey)) { before = k.GetValue("IxveRex"); k.DeleteValue("IxveRex", false); }
            try {
                Config cfg = NewConfig("http://127.0.0.1:1");
                using (MainForm popup = new MainForm(cfg))
                using (MoreSettingsForm f = new MoreSettingsForm(cfg, popup)) {
                    // The first row is taken as the autostart switch, and its description starts
                    // with the current state.
                    SettingRow row = f.Controls.OfType<SettingRow>().First();
                    Assert.StartsWith("已关闭", row.Desc);
                    Click(row);
                    using (RegistryKey k = Registry.CurrentUser.OpenSubKey(runKey)) Assert.Equal("\"" + Application.ExecutablePath + "\"", k.GetValue("IxveRex"));
                    Assert.StartsWith("已开启", row.Desc);
                    Click(row);
                    using (RegistryKey k = Registry.CurrentUser.OpenSubKey(runKey)) Assert.Null(k.GetValue("IxveRex"));
                    Assert.StartsWith("已关闭", row.Desc);
                }
            } finally {
                if (before != null) using (RegistryKey k = Registry.CurrentUser.CreateSubKey(runKey)) k.SetValue("IxveRex", before);
            }
        }

        [Fact]
        public void PrivacyRow_OpensReadOnlyNotice_WithSingleCloseAnsweringCancel() {
            Config cfg = NewConfig("http://127.0.0.1:1");
            using (MainForm popup = new MainForm(cfg))
            using (MoreSettingsForm f = new MoreSettingsForm(cfg, popup)) {
                Form dialog = null; int buttons = 0;
                // The callback records the dialog and its button count before 关闭 is clicked, and
                // closing that way must answer Cancel.
                Answer("关闭", (Form d) => { dialog = d; buttons = d.Controls.OfType<Button>().Count(); });
                Click(f.Controls.OfType<SettingRow>().Last());
                Assert.IsType<PrivacyForm>(dialog);
                Assert.Equal(1, buttons);
                Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
            }
        }
    }
}
