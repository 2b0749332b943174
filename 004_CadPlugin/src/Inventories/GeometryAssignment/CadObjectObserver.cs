/*
 * Watches one drawing database and forwards each modification of a registered entity, together
 * with the object registered for it, through ObjectModified. Registrations live in a dictionary
 * keyed by ObjectId, so an id has at most one object, and re-adding it replaces that object.
 * Dispose clears the dictionary and unsubscribes from the database.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Inventories.GeometryAssignment
{
    class CadObjectObserver : IDisposable
    {
        Document doc { get; set; }
        Database db { get; set; }

        public event Action<DBObject, object> ObjectModified;

        Dictionary<ObjectId, object> observers = new Dictionary<ObjectId, object>();

        internal CadObjectObserver(Document doc)
        {
            this.doc = doc;
            this.db = doc.Database;

            // Subscribing in the constructor means every modification in this database passes
            // through Db_ObjectModified until Dispose.
            db.ObjectModified += Db_ObjectModified;
        }

        private void Db_ObjectModified(object sender, ObjectEventArgs e)
        {
            // Keys are unique, so at most one entry matches and the event fires at most once per
            // database notification.
            foreach (var o in observers)
            {
                if (o.Key == e.DBObject.ObjectId)
                {
                    ObjectModified?.Invoke(e.DBObject, o.Value);
                }
            }
        }

        internal void Add(ObjectId id, object obj)
        {
            // Null ids are ignored, so an adapter without an entity is never registered.
            if (id.IsNull)
                return;

            if (!observers.ContainsKey(id))
                observers.Add(id, null);

            // A later Add with the same id replaces the object, for example re-adding id X with a
            // new adapter drops the old one.
            observers[id] = obj;
        }

        internal void Remove(ObjectId id)
        {
            if (observers.ContainsKey(id))
                observers.Remove(id);
        }

        internal void Remove(object obj)
        {
            ObjectId? oid = null;

            // The values are compared as references; if one object is registered under several
            // ids, only the first id found is removed.
            foreach (var o in observers)
                if (o.Value == obj)
                {
                    oid = o.Key;
                    break;
                }

            if (oid != null)
                observers.Remove((ObjectId)oid);
        }

        public void Dispose()
        {
            observers.Clear();
            db.ObjectModified -= Db_ObjectModified;
        }
    }
}
