/*
 * Operations a settings window calls on its host; MainForm implements all three.
 */
namespace IxveRex {
    // 「设置」窗口所需的宿主操作：开机自启状态与隐私说明。
    internal interface ISettingsHost {
        bool AutostartEnabled { get; }
        void SetAutostartEnabled(bool on);
        void OpenPrivacy();
    }
}
