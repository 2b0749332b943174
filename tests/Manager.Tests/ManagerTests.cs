using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Manager.Model;
using Xunit;

namespace Manager.Tests
{
    public class ManagerTests : IDisposable
    {
        private const int Version = 38;
        /// <summary>
        /// xUnit creates one instance per test, so each test starts with an empty activation key
        /// and its own server.
        /// </summary>
        private readonly ActivationRegistry registry = new ActivationRegistry();
        private readonly LicenceServer.Server server = new LicenceServer.Server(LicenceServer.Server.DefaultPrefix);

        public ManagerTests()
        {
            server.Start();
        }

        public void Dispose()
        {
            // The server is stopped before the registry values are put back.
            server.Dispose();
            registry.Dispose();
        }

        private static void ShowDialog(Action<IActivationView> act)
        {
            ActivationDialog.Drive(() => new WELBEBEXCManager.WELBEBEXCManager().ShowActivationDialog(Version), act);
        }

        [Theory]
        [InlineData(38, 0)]
        public void LicenceQueryAnswersProductNotActive(int version, int module)
        {
            int state = -1;
            // The licence module answers "not activated", so the query opens the activation dialog first.
            ActivationDialog.Drive(() => state = new WELBEBEXCManager.WELBEBEXCManager().IsModuleActivated(version, module), view => { });

            // The query gives 1 once the dialog is closed without an activation.
            Assert.Equal(1, state);
        }

        [Fact]
        public void OnlineLoginIsSentAndItsRefusalShown()
        {
            ShowDialog(view =>
            {
                view.TextBox_Username.Text = "anna";
                view.TextBox_Password.Text = "geheim";
                view.Button_ActivateOnline.PerformClick();

                Assert.Contains("Aktivierung abgelehnt: für anna", view.Label_OnlineInfo.Text);
                // After a refusal, the password field is cleared and the stored password is
                // emptied as well.
                Assert.Equal("", view.TextBox_Password.Text);
                var days = new[] { view.Label_DaysModule1, view.Label_DaysModule2, view.Label_DaysModule3, view.Label_DaysModule4,
                    view.Label_DaysModule5, view.Label_DaysModule6, view.Label_DaysModule7, view.Label_DaysModule8 };
                // Every module's days label shows "*".
                Assert.All(days, label => Assert.Equal("*", label.Text));
                Assert.Equal("", view.TextBox_Module1.Text);
            });
            // Mode is stored on the key itself, and passwords go under a subkey named after the
            // mode.
            Assert.Equal("Online", ActivationRegistry.Value("", "Mode"));
            Assert.Equal("", ActivationRegistry.Value("Online", "Password1"));
        }

        [Fact]
        public void OnlineLoginWithoutPasswordIsNotSent()
        {
            ShowDialog(view =>
            {
                view.TextBox_Username.Text = "anna";
                view.Button_ActivateOnline.PerformClick();

                // Without a password nothing is sent: the info stays empty and only the password
                // field is marked.
                Assert.Equal("", view.Label_OnlineInfo.Text);
                Assert.NotNull(view.PictureBox_OnlinePassword.BackgroundImage);
                Assert.Null(view.PictureBox_OnlineUsername.BackgroundImage);
            });
        }

        [Fact]
        public void OnlineLoginWithoutServerTellsOfNoConnection()
        {
            // The server is stopped before the dialog opens, so the login cannot connect.
            server.Dispose();
            ShowDialog(view =>
            {
                view.TextBox_Username.Text = "anna";
                view.TextBox_Password.Text = "geheim";
                view.Button_ActivateOnline.PerformClick();

                Assert.StartsWith("Keine Verbindung zum Aktivierungsserver", view.Label_OnlineInfo.Text);
            });
        }

        [Fact]
        public void OfflineKeyIsPastedAndRejected()
        {
            // The key has 50 capitals and digits, the same form as the request key.
            const string key = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789ABCDEFGHIJKLMN";
            ShowDialog(view =>
            {
                view.ActivationMode = ActivationMode.OFFLINE;
                Assert.Matches("^[A-Z0-9]{50}$", view.TextBox_RequestKey.Text);

                Clipboard.SetText(key);
                view.Button_ActivationPaste.PerformClick();
                Assert.Equal(key, view.TextBox_ActivationKey.Text);

                view.Button_ActivateOffline.PerformClick();
                Assert.Equal("Der Aktivierungscode wurde abgelehnt.", view.Label_OfflineInfo.Text);
            });
            Assert.Equal("Offline", ActivationRegistry.Value("", "Mode"));
            Assert.Equal("", ActivationRegistry.Value("Offline", "Password1"));
        }

        [Theory]
        [InlineData("abc123")]
        public void PasteTakesOnlyCapitalsAndDigits(string clipboard)
        {
            ShowDialog(view =>
            {
                view.ActivationMode = ActivationMode.OFFLINE;
                Clipboard.SetText(clipboard);
                view.Button_ActivationPaste.PerformClick();

                // "abc123" holds lower-case letters, and the whole paste is refused rather than
                // cut down to "123".
                Assert.Equal("", view.TextBox_ActivationKey.Text);
            });
        }

        [Fact]
        public void SavedLoginAndAutoconnectAreUsedOnNextStart()
        {
            // The first start stores only Autoconnect. The second start then logs in with the
            // stored login without a click and gets the refusal.
            ShowDialog(view => view.CheckBox_Online_Autoconnect.Checked = true);
            // The login as an earlier activation stored it.
            RegistryManager.Instance.SaveCurrentData(new Dictionary<string, string>
            {
                { "Username", "anna" }, { "Password1", RegistryManager.Instance.EncodeString("geheim") }
            }, true);

            ShowDialog(view =>
            {
                Assert.True(view.CheckBox_Online_Autoconnect.Checked);
                Assert.Equal("anna", view.TextBox_Username.Text);
                Assert.Contains("Aktivierung abgelehnt: für anna", view.Label_OnlineInfo.Text);
            });
            Assert.Equal(1, ActivationRegistry.Value("", "Autoconnect"));
            // The refused password is emptied again in the registry.
            Assert.Equal("", ActivationRegistry.Value("Online", "Password1"));
        }

        [Fact]
        public void SavedOfflineKeyIsTriedOnNextStart()
        {
            const string key = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789ABCDEFGHIJKLMN";
            // false stores the data under the offline mode.
            RegistryManager.Instance.SaveCurrentData(new Dictionary<string, string> { { "Password1", RegistryManager.Instance.EncodeString(key) } }, false);

            ShowDialog(view =>
            {
                // A stored offline key opens the dialog in offline mode and is tried at once.
                Assert.Equal(ActivationMode.OFFLINE, view.ActivationMode);
                Assert.Equal(key, view.TextBox_ActivationKey.Text);
                Assert.Equal("Der Aktivierungscode wurde abgelehnt.", view.Label_OfflineInfo.Text);
            });
        }
    }
}
