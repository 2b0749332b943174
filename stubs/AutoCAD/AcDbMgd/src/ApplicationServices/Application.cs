// Part of the stand-in for the CAD host's .NET API (replaces the host's ApplicationServices
// Application classes): documents, system variables, dialogs shown for real. Written from how
// this code calls it; see shared/DESIGN.md §2.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>The host application: one document manager, system variables, dialogs.</summary>
    public static class Application
    {
        static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "SDI", (short)0 }, { "OSMODE", (short)0 }, { "PDMODE", (short)0 }, { "PDSIZE", 0.0 },
            { "CMDECHO", (short)1 }, { "FILEDIA", (short)1 },
        };
        static readonly List<string> partialMenus = new List<string>();

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        /// <summary>The host has no main window of its own: a window without a handle.</summary>
        public static Window MainWindow { get; } = new Window(IntPtr.Zero);

        public static event EventHandler BeginQuit;

        public static object GetSystemVariable(string name)
        {
            if (!systemVariables.TryGetValue(name, out object value))
                throw new ArgumentException("Unknown system variable: " + name, nameof(name));
            return value;
        }

        public static void SetSystemVariable(string name, object value)
        {
            if (!systemVariables.TryGetValue(name, out object old))
                throw new ArgumentException("Unknown system variable: " + name, nameof(name));
            // Keeps the variable's own type (the code sets SDI with an int and reads it back as short).
            systemVariables[name] = old != null && value is IConvertible ? Convert.ChangeType(value, old.GetType()) : value;
        }

        public static void LoadPartialMenu(string path)
        {
            if (!System.IO.File.Exists(path))
                throw new System.IO.FileNotFoundException("Menu file not found", path);
            if (!partialMenus.Contains(path))
                partialMenus.Add(path);
        }

        public static DialogResult ShowModalDialog(IntPtr owner, Form form)
        {
            return form.ShowDialog();
        }

        public static DialogResult ShowModalDialog(Form form)
        {
            return form.ShowDialog();
        }

        public static void ShowModelessDialog(IntPtr owner, Form form)
        {
            form.Show();
        }

        public static bool? ShowModalWindow(System.Windows.Window window)
        {
            return window.ShowDialog();
        }

        public static bool? ShowModalWindow(IntPtr owner, System.Windows.Window window)
        {
            return window.ShowDialog();
        }

        public static void ShowModelessWindow(System.Windows.Window window)
        {
            window.Show();
        }

        public static void ShowModelessWindow(IntPtr owner, System.Windows.Window window)
        {
            window.Show();
        }

        /// <summary>Nothing is drawn on a screen here; lets open WinForms windows paint.</summary>
        public static void UpdateScreen()
        {
            System.Windows.Forms.Application.DoEvents();
        }

        internal static void RaiseBeginQuit()
        {
            BeginQuit?.Invoke(null, EventArgs.Empty);
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    /// <summary>The same application, as the host's core assembly shows it.</summary>
    public static class Application
    {
        public static DocumentCollection DocumentManager => ApplicationServices.Application.DocumentManager;
        public static Window MainWindow => ApplicationServices.Application.MainWindow;

        public static event EventHandler BeginQuit
        {
            add { ApplicationServices.Application.BeginQuit += value; }
            remove { ApplicationServices.Application.BeginQuit -= value; }
        }

        public static object GetSystemVariable(string name) => ApplicationServices.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => ApplicationServices.Application.SetSystemVariable(name, value);
        public static void ShowModelessWindow(IntPtr owner, System.Windows.Window window) => ApplicationServices.Application.ShowModelessWindow(owner, window);
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>A host window: its handle, usable as the owner of WinForms forms.</summary>
    public class Window : IWin32Window
    {
        internal Window(IntPtr handle) { Handle = handle; }

        public IntPtr Handle { get; }

        /// <summary>Brings the window forward; the console host has no window to bring.</summary>
        public bool Focus() => Handle != IntPtr.Zero;
    }
}
