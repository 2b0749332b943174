using System.Windows.Forms;

namespace Manager.Model
{
    /// <summary>
    /// The activation dialog as the controller sees it: its controls, the selected activation
    /// mode and the version shown.
    /// </summary>
    public interface IActivationView
    {
        ActivationMode ActivationMode { get; set; }
        string Version { set; }
        Button Button_ActivateOffline { get; }
        Button Button_ActivateOnline { get; }
        Button Button_ActivationPaste { get; }
        Button Button_Close { get; }
        Button Button_RequestCopy { get; }
        CheckBox CheckBox_Online_Autoconnect { get; }
        ErrorProvider ErrorProvider_Label_OfflineInfo { get; }
        ErrorProvider ErrorProvider_Label_OnlineInfo { get; }
        Label Label_DaysModule1 { get; }
        Label Label_DaysModule2 { get; }
        Label Label_DaysModule3 { get; }
        Label Label_DaysModule4 { get; }
        Label Label_DaysModule5 { get; }
        Label Label_DaysModule6 { get; }
        Label Label_DaysModule7 { get; }
        Label Label_DaysModule8 { get; }
        Label Label_Module1 { get; }
        Label Label_Module2 { get; }
        Label Label_Module3 { get; }
        Label Label_Module4 { get; }
        Label Label_Module5 { get; }
        Label Label_Module6 { get; }
        Label Label_Module7 { get; }
        Label Label_Module8 { get; }
        Label Label_OfflineInfo { get; }
        Label Label_OnlineInfo { get; }
        PictureBox PictureBox_LabelOfflineInfo { get; }
        PictureBox PictureBox_LabelOnlineInfo { get; }
        PictureBox PictureBox_Module1 { get; }
        PictureBox PictureBox_Module2 { get; }
        PictureBox PictureBox_Module3 { get; }
        PictureBox PictureBox_Module4 { get; }
        PictureBox PictureBox_Module5 { get; }
        PictureBox PictureBox_Module6 { get; }
        PictureBox PictureBox_Module7 { get; }
        PictureBox PictureBox_Module8 { get; }
        PictureBox PictureBox_Offline { get; }
        PictureBox PictureBox_OnlinePassword { get; }
        PictureBox PictureBox_OnlineUsername { get; }
        TextBox TextBox_ActivationKey { get; }
        TextBox TextBox_Module1 { get; }
        TextBox TextBox_Module2 { get; }
        TextBox TextBox_Module3 { get; }
        TextBox TextBox_Module4 { get; }
        TextBox TextBox_Module5 { get; }
        TextBox TextBox_Module6 { get; }
        TextBox TextBox_Module7 { get; }
        TextBox TextBox_Module8 { get; }
        TextBox TextBox_Password { get; }
        TextBox TextBox_RequestKey { get; }
        TextBox TextBox_Username { get; }
    }
}
