// Part of the stand-in for the CAD host's .NET API (replaces the host's Document, DocumentLock
// and the command events): a drawing with its editor; the host program raises the command events.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
    public delegate void DocumentBeginCloseEventHandler(object sender, DocumentBeginCloseEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string globalCommandName) { GlobalCommandName = globalCommandName; }
        /// <summary>The command's name in upper case.</summary>
        public string GlobalCommandName { get; }
    }

    public class DocumentBeginCloseEventArgs : EventArgs { }

    public class Document
    {
        int lockCount;

        internal Document(Database database, string name)
        {
            Database = database;
            Name = name;
            Editor = new Editor(this);
            Window = new Windows.Window(IntPtr.Zero);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        /// <summary>The drawing's file name (full path when opened from a file).</summary>
        public string Name { get; internal set; }
        public Windows.Window Window { get; }
        public TransactionManager TransactionManager => Database.TransactionManager;

        /// <summary>Upper-case name of the command running, empty when none runs.</summary>
        public string CommandInProgress { get; internal set; } = "";

        /// <summary>True while at least one DocumentLock is not disposed.</summary>
        internal bool IsLocked => lockCount > 0;

        public event CommandEventHandler CommandWillStart;
        public event CommandEventHandler CommandEnded;
        public event DocumentBeginCloseEventHandler BeginDocumentClose;

        public DocumentLock LockDocument()
        {
            if (!Application.DocumentManager.RaiseLockModeChanged(this, CommandInProgress))
                throw new InvalidOperationException("Lock of the document was vetoed.");
            lockCount++;
            return new DocumentLock(this);
        }

        internal void Unlock()
        {
            if (lockCount > 0)
                lockCount--;
        }

        /// <summary>The string goes into the host's queue and runs after the current command:
        /// a space or new line ends a command word or an answer, as typed.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            HostSession.Send(command);
        }

        /// <summary>Gives the document the focus: it becomes the active document.</summary>
        public void SetFocus()
        {
            Application.DocumentManager.MdiActiveDocument = this;
        }

        internal void RaiseCommandWillStart(string name) => CommandWillStart?.Invoke(this, new CommandEventArgs(name));
        internal void RaiseCommandEnded(string name) => CommandEnded?.Invoke(this, new CommandEventArgs(name));
        internal void RaiseBeginDocumentClose() => BeginDocumentClose?.Invoke(this, new DocumentBeginCloseEventArgs());
    }

    public sealed class DocumentLock : IDisposable
    {
        Document document;

        internal DocumentLock(Document document) { this.document = document; }

        public void Dispose()
        {
            document?.Unlock();
            document = null;
        }
    }
}
