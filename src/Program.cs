/*
 * Starts the program: it loads config.json from the base directory, stops if privacy consent is
 * refused, and otherwise runs the message loop with MainForm. A missing config file makes
 * File.ReadAllText throw before any window appears.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace IxveRex {
    internal static class Program {
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");
            Config cfg = Config.Load(path);
            if (!Consent(cfg, path)) return;
            Application.Run(new MainForm(cfg));
        }

        // 首次运行先征得同意：「同意并继续」记入 config.json，「退出」或 Esc 结束程序，下次启动再问。
        internal static bool Consent(Config cfg, string path) {
            if (cfg.privacy_agreed) return true;
            using (PrivacyForm f = new PrivacyForm(cfg)) {
                if (f.ShowDialog() != DialogResult.OK) return false;
            }
            // The flag is set on the same instance that Main then passes to MainForm, and it is
            // saved at once.
            cfg.privacy_agreed = true;
            cfg.Save(path);
            return true;
        }
    }
}
