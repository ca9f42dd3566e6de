/*
 * Shows the privacy notice in a read-only text box, with a link to the full policy on the
 * configured server, in one of two modes. In consent mode the notice gains a consent sentence, and
 * the dialog offers an exit button returning Cancel and an agree button returning OK. In read-only
 * mode a single full-width close button returns Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxveRex {
    internal class PrivacyForm : DarkForm {
        protected override bool Light { get { return true; } }
        /// <summary>
        /// The one-argument form opens the consent mode.
        /// </summary>
        public PrivacyForm(Config c) : this(c, false) { }

        public PrivacyForm(Config c, bool readOnly) : base(readOnly ? "隐私说明" : "隐私与数据使用告知", 480, 486) {
            StartPosition = FormStartPosition.CenterScreen;

            TextBox tb = new TextBox();
            tb.Multiline = true;
            tb.ReadOnly = true; tb.ScrollBars = ScrollBars.Vertical;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = UiL.InputBg; tb.ForeColor = ThText;
            tb.Font = new Font("Microsoft YaHei", 9.5f);
            tb.Text =
                "在使用本软件前，请仔细阅读以下告知：\r\n\r\n"
                + "1. 本软件为电脑使用统计工具，将在本机采集：随机设备标识、电脑名称、系统版本、客户端版本、时区、开机与关机时间、前台应用名称及使用时长、电脑活跃状态、网络收发流量、主界面打开次数；查看密码仅用于绑定与身份校验。\r\n\r\n"
                + "2. 上述数据仅用于生成你的使用统计报表。\r\n\r\n"
                + "3. 上述数据通过加密连接（HTTPS）上报至统计服务器，用于在网页端生成使用统计报表，并按服务方策略保存。\r\n\r\n"
                + "4. 关闭窗口或点标题栏「—」不会停止统计：程序会继续在托盘中运行，直到你在托盘菜单选择「退出」。\r\n\r\n"
                + "5. 你可以随时在托盘菜单退出本软件，或在主界面的「设置」中关闭开机自启、查看隐私说明；在系统「设置 → 应用」或「控制面板 → 程序和功能」中可正常卸载，卸载时可选是否保留本机数据。"
                + (readOnly ? "" : "\r\n\r\n点击「同意并继续」即表示你已阅读并同意上述内容及《隐私政策》。");
            tb.SetBounds(22, 58, 436, 308);
            // The text box is kept out of the tab order, so keyboard focus moves only between the
            // link and the buttons.
            tb.TabStop = false;
            // Clears any selection when the box gets focus, so the text is not shown highlighted.
            tb.GotFocus += new System.EventHandler((object param0, System.EventArgs param1) => {
                tb.SelectionLength = 0;
            });
            Controls.Add(tb);

            LinkLabel link = new LinkLabel();
            link.Text = "查看完整《隐私政策》";
            link.Font = new Font("Microsoft YaHei", 9f);
            link.LinkColor = ThAccent;
            link.ActiveLinkColor = ThAccent;
            link.BackColor = Color.Transparent;
            link.AutoSize = true;
            link.Location = new Point(22, 378);
            // The address is built once from the config, and trimming trailing slashes keeps the
            // joined address free of a double slash.
            string url = c.server_url.TrimEnd('/') + "/privacy";
            link.LinkClicked += new LinkLabelLinkClickedEventHandler((object param0, LinkLabelLinkClickedEventArgs param1) => Ui.OpenUrl(url));
            Controls.Add(link);

            Button cancel = BtnSecondary(readOnly ? "关闭" : "退出");
            if (readOnly) {
                cancel.SetBounds(22, 416, 436, 44);
                cancel.DialogResult = DialogResult.Cancel;
                Controls.Add(cancel);
                // Esc closes the dialog, and focus starts on the close button.
                CancelButton = cancel; ActiveControl = cancel;
            } else {
                cancel.SetBounds(22, 416, 120, 44);
                cancel.DialogResult = DialogResult.Cancel;
                Controls.Add(cancel);

                Button ok = BtnPrimary("同意并继续");
                ok.SetBounds(152, 416, 306, 44);
                ok.DialogResult = DialogResult.OK;
                Controls.Add(ok);
                // Enter agrees and Esc exits, and focus starts on the agree button.
                AcceptButton = ok;
                CancelButton = cancel;
                ActiveControl = ok;
            }
        }
    }
}
