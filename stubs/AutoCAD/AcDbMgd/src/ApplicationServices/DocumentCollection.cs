// Part of the stand-in for the CAD host's .NET API (replaces the host's DocumentCollection):
// the open documents, the active one, and the events raised when they come and go.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);
    public delegate void DocumentLockModeChangedEventHandler(object sender, DocumentLockModeChangedEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public class DocumentLockModeChangedEventArgs : EventArgs
    {
        public DocumentLockModeChangedEventArgs(Document document, string globalCommandName)
        {
            Document = document;
            GlobalCommandName = globalCommandName;
        }
        public Document Document { get; }
        public string GlobalCommandName { get; }
        internal bool Vetoed { get; private set; }
        public void Veto() { Vetoed = true; }
    }

    public class DocumentCollection : IEnumerable
    {
        readonly List<Document> documents = new List<Document>();
        Document active;
        int untitled;

        internal DocumentCollection() { }

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentToBeActivated;
        public event DocumentCollectionEventHandler DocumentBecameCurrent;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentLockModeChangedEventHandler DocumentLockModeChanged;

        public int Count => documents.Count;

        public Document MdiActiveDocument
        {
            get { return active; }
            set
            {
                if (value == active)
                    return;
                if (value != null && !documents.Contains(value))
                    throw new ArgumentException("The document is not open.");
                if (value != null)
                    DocumentToBeActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
                active = value;
                HostApplicationServices.WorkingDatabase = value?.Database;
                if (value != null)
                    DocumentBecameCurrent?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }

        /// <summary>Opens a drawing file of the stand-in's format as a new, active document.</summary>
        public Document Open(string fileName, bool forReadOnly = false)
        {
            var db = new Database(false, true);
            db.ReadDwgFile(fileName, forReadOnly ? FileOpenMode.OpenForReadAndReadShare : FileOpenMode.OpenForReadAndWriteNoShare, true, null);
            return AddDocument(new Document(db, fileName));
        }

        /// <summary>A new drawing; the template, if given, is a drawing file whose contents it starts with.</summary>
        public Document Add(string templateFileName)
        {
            Database db;
            if (string.IsNullOrEmpty(templateFileName))
                db = new Database(true, false);
            else
            {
                db = new Database(false, true);
                db.ReadDwgFile(templateFileName, FileOpenMode.OpenForReadAndReadShare, true, null);
            }
            return AddDocument(new Document(db, "Drawing" + (++untitled) + ".dwg"));
        }

        Document AddDocument(Document doc)
        {
            documents.Add(doc);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(doc));
            MdiActiveDocument = doc;
            return doc;
        }

        /// <summary>Closes a document (the host's CLOSE): BeginDocumentClose, then DocumentToBeDestroyed.</summary>
        internal void Close(Document doc)
        {
            if (!documents.Contains(doc))
                return;
            doc.RaiseBeginDocumentClose();
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(doc));
            documents.Remove(doc);
            if (active == doc)
            {
                active = null;
                MdiActiveDocument = documents.Count > 0 ? documents[documents.Count - 1] : null;
            }
        }

        internal void CloseAll()
        {
            while (documents.Count > 0)
                Close(documents[documents.Count - 1]);
            untitled = 0;
        }

        internal bool RaiseLockModeChanged(Document doc, string command)
        {
            var args = new DocumentLockModeChangedEventArgs(doc, command);
            DocumentLockModeChanged?.Invoke(this, args);
            return !args.Vetoed;
        }

        public IEnumerator GetEnumerator() => documents.ToArray().GetEnumerator();
    }
}
