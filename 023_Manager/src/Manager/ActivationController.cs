/*
 * Drives a WinForms license activation dialog through an IActivationView. It wires the view's
 * buttons and key events, loads a request code and any saved credentials, and runs online or
 * offline activation against the InteropWrapper singleton. Both activation paths first call
 * startActivation, which deactivates and resets the UI. They then try to activate, store or blank
 * the saved secret through RegistryManager, and redraw the eight module rows. Display attaches the
 * handlers and builds the module control table, so every other method relies on it having run
 * first. The dialog is shown modally unless IsActivated reports a healthy activation and
 * showIfActivated is false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Manager.Model;
using Manager.Properties;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Reflection;
using System.Management;

namespace Manager
{
    class ActivationController
    {
        /// <summary>
        /// Shown in a module's days column when the module is inactive, expired or has no days
        /// left.
        /// </summary>
        public static readonly string NoDaysLeftSymbol = "*";
        /// <summary>
        /// Shown instead of a day count when more than 365 days remain.
        /// </summary>
        public static readonly string InfinitySymbol = "∞";
        private IActivationView view;
        /// <summary>
        /// Version number passed to every InteropWrapper query and to online activation; it is also
        /// formatted as major.minor from its tens and units digits.
        /// </summary>
        private int version;
        private Image imageOk { get; set; }
        private Image imageWarning { get; set; }

        #region private struct data for working with Module TextBoxes
        /// <summary>
        /// Groups the four controls that make up one module row, so rows can be reached by index.
        /// </summary>
        private class SingleModuleViewControls
        {
            public TextBox Date;
            public Label Name;
            public Label Day;
            public PictureBox Picture;
        }

        /// <summary>
        /// Only indices 0 to 7 are filled by initializeForm and touched by the loops below; using a
        /// row before initializeForm runs throws on the null entry.
        /// </summary>
        private readonly SingleModuleViewControls[] modules = new SingleModuleViewControls[10];
        #endregion

        #region private fields for Tooltips
        /// <summary>
        /// Shared tooltip for the request copy button, so RemoveAll can clear the previous message
        /// before a new one is shown.
        /// </summary>
        private ToolTip buttonRequest = new ToolTip()
        {
            InitialDelay = 30,
            ShowAlways = true
        };

        /// <summary>
        /// Shared tooltip for the paste button, reused the same way; an icon set on it stays for
        /// later messages.
        /// </summary>
        private ToolTip buttonActivate = new ToolTip()
        {
            InitialDelay = 30,
            ShowAlways = true
        };
        #endregion

        public ActivationController(int version)
        {
            this.version = version;
        }
        /// <summary>
        /// The Shown handler and the event wiring are attached before the early return, so they are
        /// in place even when the dialog is not displayed.
        /// </summary>
        public void Display(IActivationView a, bool showIfActivated = false)
        {
            ((Form)a).Shown += (_,__)=> {
                // checkIfVirtualMachine returns false, so this branch is not taken and the handler
                // only moves focus to the close button.
                if(checkIfVirtualMachine())
                {
                    MessageBox.Show("Not allowed to run in virtual machine!", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ((Form)a).Close();
                }
                a.Button_Close.Focus();
            };
            imageOk = Resources.active_green_2;
            imageWarning = Resources.warning;
            view = a;

            #region link user events and View
            view.Button_RequestCopy.Click += Button_RequestCopy_Click;
            view.Button_ActivationPaste.Click += Button_ActivationPaste_Click;
            view.Button_ActivateOffline.Click += Button_ActivateOffline_Click;
            view.Button_ActivateOnline.Click += Button_ActivateOnline_Click;
            #endregion
            // Must run before setInitialData, because activation results draw module rows through
            // the table that initializeForm builds.
            initializeForm();
            view.TextBox_Password.KeyPress += TextBox_Password_KeyPress;
            // initializeForm left the mode at OFFLINE; this switches to ONLINE, and setInitialData
            // may switch it again from saved data.
            a.ActivationMode = ActivationMode.ONLINE;
            a.TextBox_Username.Text = "";
            a.TextBox_Password.Text = "";
            // The request code is written after initializeForm cleared the box. If it cannot be
            // read, both activate buttons are disabled, but saved data is still loaded below.
            try
            {
                string RequestKey = InteropWrapper.Instance.GetRequestCode();
                view.TextBox_RequestKey.Text = RequestKey;
            }
            catch (Exception)
            {
                MessageBox.Show("There is a problem with TALNORIO installation. \nActivation is not possible at this moment, please contact our support team. \nSorry for inconvenience!",
                    "Activation failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                view.Button_ActivateOnline.Enabled = false;
                view.Button_ActivateOffline.Enabled = false;
            }

            setVersion();
            setInitialData();
            view.CheckBox_Online_Autoconnect.CheckedChanged += (_, __) => {
                RegistryManager.Instance.SaveOnlineAutoconnect(view.CheckBox_Online_Autoconnect.Checked);
            };
            // With showIfActivated false, a healthy activation returns without showing the dialog.
            if (IsActivated() && !showIfActivated) return;

            ((Form)a).ShowDialog();
        }

        private bool checkIfVirtualMachine()
        {
            return false;
        }
        #region Event handlers (controller)
        private void TextBox_Password_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the password box starts online activation; the handler ignores its sender
            // and arguments, so nulls are passed.
            if (e.KeyChar == '\r') Button_ActivateOnline_Click(null, null);
        }

        /// <summary>
        /// Restores the last saved activation. GetData reports through online whether the saved
        /// record came from the online or offline path, and Password1 holds the encoded password or
        /// key.
        /// </summary>
        private void setInitialData()
        {
            //check saved
            Dictionary<string, string> data;
            bool online = true;
            view.TextBox_Username.Text = "";
            view.TextBox_Password.Text = "";
            view.CheckBox_Online_Autoconnect.Checked = RegistryManager.Instance.IsOnlineAutoconnect();
            view.TextBox_Username.Focus();
            if (RegistryManager.Instance.GetData(out data, ref online))
            {
                if (online)
                {
                    string username = data["Username"];
                    string password = data["Password1"];
                    password = RegistryManager.Instance.DecodeString(password);

                    view.TextBox_Username.Text = username;
                    view.TextBox_Password.Text = password;
                    view.ActivationMode = ActivationMode.ONLINE;
                    // With autoconnect on, activation runs right away. Otherwise only the current
                    // state is drawn; if the library is not activated, that draw clears the
                    // password just filled in.
                    if(RegistryManager.Instance.IsOnlineAutoconnect())
                        Button_ActivateOnline_Click(null, null);
                    else
                        setDataAfterActivationPerformed();
                }
                else
                {
                    string key = data["Password1"];
                    key = RegistryManager.Instance.DecodeString(key);
                    view.TextBox_ActivationKey.Text = key;
                    view.ActivationMode = ActivationMode.OFFLINE;
                    // A saved offline key is always processed again at startup.
                    Button_ActivateOffline_Click(null, null);
                }
            }
        }

        private void setVersion()
        {
            // The label uses only Major and Minor of the ActivationView assembly version, e.g.
            // 2.3.x.y shows as "v 2.3".
            Version v = typeof(ActivationView).Assembly.GetName().Version;
            view.Version = "v "+v.Major.ToString()+"."+v.Minor.ToString();
        }

        /// <summary>
        /// Clears every text, info label and status picture, and sets the mode to OFFLINE. It then
        /// maps the eight view rows into modules and draws them all as inactive.
        /// </summary>
        private void initializeForm()
        {
            view.ActivationMode = ActivationMode.OFFLINE;
            view.TextBox_Username.Text = "";
            view.TextBox_Password.Text = "";
            view.Label_OfflineInfo.Text = "";
            view.Label_OnlineInfo.Text = "";
            view.PictureBox_OnlineUsername.BackgroundImage = null;
            view.PictureBox_OnlinePassword.BackgroundImage = null;
            view.TextBox_RequestKey.Text = "";
            view.TextBox_ActivationKey.Text = "";
            view.PictureBox_Offline.BackgroundImage = null;

            // M O D U L E S 

            view.TextBox_Module1.Text = "";
            view.TextBox_Module2.Text = "";
            view.TextBox_Module3.Text = "";
            view.TextBox_Module4.Text = "";
            view.TextBox_Module5.Text = "";
            view.TextBox_Module6.Text = "";
            view.TextBox_Module7.Text = "";
            view.TextBox_Module8.Text = "";
            view.Label_DaysModule1.Text = "";
            view.Label_DaysModule2.Text = "";
            view.Label_DaysModule3.Text = "";
            view.Label_DaysModule4.Text = "";
            view.Label_DaysModule5.Text = "";
            view.Label_DaysModule6.Text = "";
            view.Label_DaysModule7.Text = "";
            view.Label_DaysModule8.Text = "";

            modules[0] = new SingleModuleViewControls() { Date = view.TextBox_Module1, Name = view.Label_Module1, Day = view.Label_DaysModule1, Picture = view.PictureBox_Module1 };
            modules[1] = new SingleModuleViewControls() { Date = view.TextBox_Module2, Name = view.Label_Module2, Day = view.Label_DaysModule2, Picture = view.PictureBox_Module2 };
            modules[2] = new SingleModuleViewControls() { Date = view.TextBox_Module3, Name = view.Label_Module3, Day = view.Label_DaysModule3, Picture = view.PictureBox_Module3 };
            modules[3] = new SingleModuleViewControls() { Date = view.TextBox_Module4, Name = view.Label_Module4, Day = view.Label_DaysModule4, Picture = view.PictureBox_Module4 };
            modules[4] = new SingleModuleViewControls() { Date = view.TextBox_Module5, Name = view.Label_Module5, Day = view.Label_DaysModule5, Picture = view.PictureBox_Module5 };
            modules[5] = new SingleModuleViewControls() { Date = view.TextBox_Module6, Name = view.Label_Module6, Day = view.Label_DaysModule6, Picture = view.PictureBox_Module6 };
            modules[6] = new SingleModuleViewControls() { Date = view.TextBox_Module7, Name = view.Label_Module7, Day = view.Label_DaysModule7, Picture = view.PictureBox_Module7 };
            modules[7] = new SingleModuleViewControls() { Date = view.TextBox_Module8, Name = view.Label_Module8, Day = view.Label_DaysModule8, Picture = view.PictureBox_Module8 };

            disableModules();
        }

        /// <summary>
        /// Puts the library and the UI in a not activated state, so a failed attempt never leaves
        /// older module rows or messages shown. Both activate handlers call it first.
        /// </summary>
        private void startActivation()
        {
            InteropWrapper.Instance.Deactivate();
            disableModules();

            view.ErrorProvider_Label_OnlineInfo.SetIconAlignment(view.Label_OnlineInfo, ErrorIconAlignment.MiddleLeft);
            view.ErrorProvider_Label_OnlineInfo.SetError(view.Label_OnlineInfo, "");
            view.Label_OnlineInfo.Text = "";
            view.PictureBox_OnlineUsername.BackgroundImage = null;
            view.PictureBox_OnlinePassword.BackgroundImage = null;

            view.ErrorProvider_Label_OfflineInfo.SetIconAlignment(view.Label_OfflineInfo, ErrorIconAlignment.MiddleLeft);
            view.ErrorProvider_Label_OfflineInfo.SetError(view.Label_OfflineInfo, "");
            // The offline label keeps this text unless the offline path replaces it with a result
            // message.
            view.Label_OfflineInfo.Text = "Not activated!";
            view.PictureBox_Offline.BackgroundImage = null;
        }
        /// <summary>
        /// Both checks always run, so both warnings can appear at once. Each shows a new tooltip at
        /// the box's lower right corner for 2000 ms. The ref arguments are read but not changed.
        /// </summary>
        private bool checkOnlineCredentials(ref string user, ref string pass)
        {
            bool ok = true;
            bool _userIsEmpty = string.IsNullOrEmpty(user);
            bool _passIsEmpty = string.IsNullOrEmpty(pass);

            if (_userIsEmpty)
            {
                ok = false;
                view.PictureBox_OnlineUsername.BackgroundImage = Resources.warning;
                ToolTip t = new ToolTip() { ShowAlways = true };

                TextBox _txtUser = view.TextBox_Username;
                t.Show("Username is empty.", _txtUser, _txtUser.Width, _txtUser.Height, 2000);
            }
            if (_passIsEmpty)
            {
                ok = false;
                view.PictureBox_OnlinePassword.BackgroundImage = Resources.warning;
                ToolTip t = new ToolTip() { ShowAlways = true };

                TextBox _txtPass = view.TextBox_Password;
                t.Show("Password is empty.", _txtPass, _txtPass.Width, _txtPass.Height, 2000);
            }
            return ok;
        }

        private void Button_ActivateOnline_Click(object sender, EventArgs e)
        {
            startActivation();
            // Only the username is trimmed; the password is used as typed.
            string user = view.TextBox_Username.Text.Trim();
            string pass = view.TextBox_Password.Text;

            // On empty input the method returns after startActivation, so the library stays
            // deactivated.
            if (!checkOnlineCredentials(ref user, ref pass))
            {
                return;
            }

            string error = "";
            bool cancel = false;
            // Credentials are stored only after PerformActivation returns without an
            // OnlineActivationException; the password is saved encoded with the online flag set.
            try
            {
                OnlineActivator oa = new OnlineActivator();
                oa.PerformActivation(user, pass, version);
                var d = new Dictionary<string, string>();
                d.Add("Username", user);
                d.Add("Password1", RegistryManager.Instance.EncodeString(pass));
                RegistryManager.Instance.SaveCurrentData(d, true);
            }
            catch (OnlineActivationException ex)
            {
                error = ex.Message;
                cancel = ex.UserCanceled;
                // On a real failure the stored password is replaced with an empty string. On a
                // user cancel the stored data is left as it was.
                if (!cancel)
                {
                    var tmp = new Dictionary<string, string>();
                    tmp.Add("Password1", "");
                    RegistryManager.Instance.SaveCurrentData(tmp, true);
                }
            } 
            // Runs on success and on failure; activation state is read back from InteropWrapper
            // rather than from the exception.
            setDataAfterActivationPerformed(cancel, error);
            

        }
        /// <summary>
        /// Redraws the online side from InteropWrapper.Activated. When not activated and not
        /// canceled, it clears the password and shows errorMessage, which is empty for the default
        /// arguments. A cancel leaves the UI as startActivation reset it.
        /// </summary>
        private void setDataAfterActivationPerformed(bool userCanceled = false, string errorMessage="")
        {
            if (InteropWrapper.Instance.Activated)
            {
                modulesStatusChange(InteropWrapper.Instance.Activated);
                view.PictureBox_OnlineUsername.BackgroundImage = imageOk;
                view.PictureBox_OnlinePassword.BackgroundImage = imageOk;
                view.PictureBox_LabelOnlineInfo.BackgroundImage = SystemIcons.Information.ToBitmap();
                view.Label_OnlineInfo.Text = InteropWrapper.Instance.GetMessage(version);
                view.Button_Close.Focus();
            }
            else
            {
                if (!userCanceled)
                {
                    view.TextBox_Password.Text = "";
                    view.TextBox_Password.Focus();
                    view.PictureBox_LabelOnlineInfo.BackgroundImage = SystemIcons.Error.ToBitmap();
                    view.Label_OnlineInfo.Text = errorMessage;
                    // Focus moves to the password box and then to the username box, so the
                    // username box ends up focused.
                    view.TextBox_Username.Focus();
                }
            }
        }

        private void Button_ActivateOffline_Click(object sender, EventArgs e)
        {
            startActivation();
            string key = view.TextBox_ActivationKey.Text;
            // An empty key only shows warning icons; nothing is processed or saved.
            if (string.IsNullOrEmpty(key))
            {
                view.PictureBox_Offline.BackgroundImage = imageWarning;
                view.PictureBox_LabelOfflineInfo.BackgroundImage = SystemIcons.Warning.ToBitmap();
            }
            else
            {
                InteropWrapper.Instance.ProcesTheKey(key, version);
                if (InteropWrapper.Instance.Activated)
                {
                    var d = new Dictionary<string, string>();
                    d.Add("Password1", RegistryManager.Instance.EncodeString(key));
                    // The key is saved encoded with the online flag cleared, so setInitialData
                    // replays it as an offline key.
                    RegistryManager.Instance.SaveCurrentData(d, false);

                    view.PictureBox_Offline.BackgroundImage = imageOk;
                    modulesStatusChange(InteropWrapper.Instance.Activated);
                    view.PictureBox_LabelOfflineInfo.BackgroundImage = SystemIcons.Information.ToBitmap();
                    view.Label_OfflineInfo.Text = InteropWrapper.Instance.GetMessage(version);
                    view.Button_Close.Focus();
                }
                else
                {
                    var tmp = new Dictionary<string, string>();
                    tmp.Add("Password1", "");
                    // A rejected key blanks the stored value, so it is not replayed at the next
                    // start.
                    RegistryManager.Instance.SaveCurrentData(tmp, false);
                    view.PictureBox_Offline.BackgroundImage = Resources.error;
                    string message = InteropWrapper.Instance.GetMessage(version);
                    // The same message is shown with an error or a warning icon, depending on
                    // IsInErrorState.
                    if (InteropWrapper.Instance.IsInErrorState())
                        view.PictureBox_LabelOfflineInfo.BackgroundImage = SystemIcons.Error.ToBitmap();
                    else
                        view.PictureBox_LabelOfflineInfo.BackgroundImage = SystemIcons.Warning.ToBitmap();

                    view.Label_OfflineInfo.Text = message;
                    view.TextBox_ActivationKey.Focus();
                }
            }

        }


        /// <summary>
        /// Redraws module rows 0 to 7 by casting each index to Modules. Only the six listed cases
        /// are queried; any other index is skipped and keeps its earlier inactive drawing. If none
        /// of the queried modules is active, a message box explains why.
        /// </summary>
        private void modulesStatusChange(bool activated)
        {
            if (!activated) disableModules();
            else
            {
                bool anyModule = false;
                for (int i = 0; i < 8; ++i)
                {
                    switch ((Modules)i)
                    {
                        case Modules.R123:
                        case Modules.WSC123:
                        case Modules.R123_POST:
                        case Modules.A123:
                        case Modules.MAPGRAPH:
                        case Modules.REPORT123:
                            break;
                        default:
                            continue;
                    }
                    if (InteropWrapper.Instance.ModuleActivated((Modules)i, version))
                    {
                        DateTime expirationDate = InteropWrapper.Instance.GetModuleExpirationDate((Modules)i);
                        setModuleActive(i, expirationDate);
                        anyModule = true;
                    }
                    else
                        setModuleNotActive(i);
                }

                if (!anyModule)
                {
                    int version_received = InteropWrapper.Instance.GetActivatedVersion();
                    // Both versions are split into tens and units digits, e.g. 23 becomes "2.3"
                    // and 31 becomes "3.1". A mismatch asks for a module update; otherwise a fixed
                    // German notice is shown.
                    string valid_version = ((int)version / 10).ToString() + "." + ((int)version % 10).ToString();
                    string current_version = ((int)version_received / 10).ToString() + "." + ((int)version_received % 10).ToString();
                    if (version != version_received)
                        MessageBox.Show("Module version " + valid_version + " is different from activated version " + current_version + " !\n" +
                        "Please update modules.");
                    else
                        MessageBox.Show("Keine aktuelle Aktivierung vorhanden!", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

            }
        }
        /// <summary>
        /// Fills the activation key from the clipboard only when all of its text is valid. It does
        /// not start activation.
        /// </summary>
        private void Button_ActivationPaste_Click(object sender, EventArgs e)
        {
            //keep offline messages
            buttonActivate.RemoveAll();
            view.ErrorProvider_Label_OfflineInfo.SetError(view.Label_OfflineInfo, "");
            view.PictureBox_Offline.BackgroundImage = null;

            //check clipboard and do
            if (!Clipboard.ContainsText())
            {
                buttonActivate.Show("Clipboard doesn't contain text!", view.Button_ActivationPaste,
                    view.Button_ActivationPaste.Width / 2, view.Button_ActivationPaste.Height, 1000);
            }
            else
            {
                string key = Clipboard.GetText();
                bool isInvalid = false;
                foreach (char c in key)
                {
                    // Only digits and uppercase A to Z pass, so lowercase letters, spaces, dashes
                    // or a trailing newline reject the whole text.
                    if (!((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z')))
                    {
                        isInvalid = true;
                        break;
                    }
                }

                if (isInvalid)
                {
                    buttonActivate.ToolTipIcon = ToolTipIcon.Warning;
                    buttonActivate.Show("Text in clipboard has invalid characters!", view.Button_ActivationPaste,
                        view.Button_ActivationPaste.Width / 2, view.Button_ActivationPaste.Height, 2000);
                }
                else
                    view.TextBox_ActivationKey.Text = key;
            }
        }

        /// <summary>
        /// Copies the request code so it can be sent for an offline key.
        /// </summary>
        private void Button_RequestCopy_Click(object sender, EventArgs e)
        {
            //keep request messages
            buttonRequest.RemoveAll();

            try
            {
                string text = view.TextBox_RequestKey.Text.Trim();
                // Clipboard.SetText throws on an empty string, so a single space is copied
                // instead.
                if (text == "") text = " ";
                Clipboard.SetText(text);
                buttonRequest.Show("Copied to clipboard!", view.Button_RequestCopy,
                    view.Button_RequestCopy.Width / 2, view.Button_RequestCopy.Height, 1000);
            }
            catch (Exception)
            {

                // Any clipboard failure shows an error tooltip for 3000 ms instead of propagating.
                buttonRequest.ToolTipIcon = ToolTipIcon.Error;
                buttonRequest.Show("Copy to clipboard failed!", view.Button_RequestCopy,
                    view.Button_RequestCopy.Width / 2, view.Button_RequestCopy.Height, 3000);

            }
        }

        private void disableModules()
        {
            for (int i = 0; i < 8; ++i)
            {
                setModuleNotActive(i);
            }
        }

        /// <summary>
        /// Clears the date, shows the inactive picture, sets the days text to NoDaysLeftSymbol in
        /// black and disables the name label.
        /// </summary>
        private void setModuleNotActive(int index)
        {
            var module = modules[index];
            module.Date.Text = "";
            module.Picture.BackgroundImage = Resources.inactive;
            module.Day.Text = NoDaysLeftSymbol;
            module.Day.ForeColor = Color.Black;
            module.Name.Enabled = false;
        }

        /// <summary>
        /// An expiration already past draws the row as inactive. Otherwise the days come from
        /// DateTimeInterval.GetDifference, and a negative day count also falls back to inactive.
        /// </summary>
        private void setModuleActive(int index, DateTime expiration)
        {
            if (DateTime.Now.CompareTo(expiration) > 0)
                setModuleNotActive(index);
            else
            {
                SingleModuleViewControls single = modules[index];
                //time
                TimeSpan ts = DateTimeInterval.GetDifference(DateTime.Now, expiration);
                if (ts.Days >= 0)
                {
                    //date
                    single.Picture.BackgroundImage = Resources.active_green_2;
                    single.Name.Enabled = true;
                    // With zero whole days left, a fixed word replaces the date. Otherwise the
                    // date is written unpadded as day/month/year.
                    if (ts.Days == 0)
                        single.Date.Text = "HEUTE";
                    else
                        single.Date.Text = expiration.Day.ToString()+"/"+expiration.Month.ToString()+"/"+ expiration.Year.ToString();
                    //days left
                    single.Day.Text = ts.Days > 365 ?
                       InfinitySymbol : ts.Days.ToString();
                    Color color = Color.Black;
                    // Days below 5 are red, e.g. 3 days shows "3" in red. 400 days shows the
                    // infinity symbol in black.
                    if (ts.Days < 5) color = Color.Red;

                    single.Day.ForeColor = color;
                }

                else
                    setModuleNotActive(index);
            }
        }


        /// <summary>
        /// Checks every Modules value. The result is true only if at least one module is activated,
        /// no activated module expires within 10 days, and this is not the first run today. Display
        /// uses a false result to show the dialog.
        /// </summary>
        private bool IsActivated()
        {
            bool ok = true;
            bool aktive = false;
            foreach (Modules module in Enum.GetValues(typeof(Modules)))
            {
                if (InteropWrapper.Instance.ModuleActivated(module, version))
                {
                    aktive = true;    
                    // The loop stops at the first activated module with under 10 days left,
                    // because the result is already false.
                    if (InteropWrapper.Instance.GetModuleExpirationDate(module).Subtract(DateTime.Now).TotalDays < 10) { 
                      
                        ok = false;
                        break;

                    }
                }
            }

            return aktive && ok && !RegistryManager.Instance.IsFirstRunToday() ;
        }

        #endregion
    }
}
