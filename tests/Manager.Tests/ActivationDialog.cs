using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Manager.Model;
using Microsoft.Win32;
using Xunit;

namespace Manager.Tests
{
    /// <summary>
    /// Drives the modal activation dialog: runs the call that opens it and, once it is shown, acts
    /// on it through its controls, then closes it with its close button.
    /// </summary>
    static class ActivationDialog
    {
        /// <summary>
        /// A Forms timer ticks on the message loop, so it keeps running inside the modal loop that
        /// call opens.
        /// </summary>
        public static void Drive(Action call, Action<IActivationView> act)
        {
            Exception failure = null;
            bool shown = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Polls every 50 ms until a visible activation view is found, and ignores forms
                // that are not yet shown.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is IActivationView && f.Visible);
                if (form == null)
                    return;
                // The timer is stopped before acting, so that a tick fired while act pumps
                // messages does not act on the dialog a second time.
                timer.Stop();
                shown = true;
                var view = (IActivationView)form;
                try
                {
                    act(view);
                }
                catch (Exception ex)
                {
                    // The failure is kept instead of thrown, so the dialog still closes. Otherwise
                    // its modal loop, and with it call, would never return.
                    failure = ex;
                }
                // Closing the dialog ends the modal loop, and call returns.
                view.Button_Close.PerformClick();
            };
            timer.Start();
            try
            {
                call();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            // If shown is still false, call returned without the dialog ever opening.
            Assert.True(shown, "The activation dialog was not shown.");
        }
    }

    /// <summary>
    /// Empties the activation data in the registry (HKCU\Software\talnorio\Activation) for a test
    /// and puts back what was there before.
    /// </summary>
    sealed class ActivationRegistry : IDisposable
    {
        public const string KeyPath = @"Software\talnorio\Activation";
        private readonly Dictionary<string, Dictionary<string, object>> saved = new Dictionary<string, Dictionary<string, object>>();

        public ActivationRegistry()
        {
            // Saves the key's own values and one level of subkeys, with the empty name standing
            // for the key itself.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                if (key != null)
                {
                    saved[""] = key.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));
                    foreach (string name in key.GetSubKeyNames())
                        using (RegistryKey sub = key.OpenSubKey(name))
                            saved[name] = sub.GetValueNames().ToDictionary(n => n, n => sub.GetValue(n));
                }
            }
            // With false as the second argument, a missing key raises no exception.
            Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
        }

        public static object Value(string subKey, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subKey == "" ? KeyPath : KeyPath + "\\" + subKey))
                return key?.GetValue(name);
        }

        public void Dispose()
        {
            // What the test wrote is removed first, so only the saved values remain afterwards.
            Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
            foreach (var pair in saved)
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(pair.Key == "" ? KeyPath : KeyPath + "\\" + pair.Key))
                    foreach (var value in pair.Value)
                        key.SetValue(value.Key, value.Value);
        }
    }
}
