/*
 * Puts a drawing into a locked state for the plugin. Lock hooks the editor so that every object
 * added to a selection is removed again, and hooks the document so that starting a command outside
 * a skip list shows a warning. The state lives in static fields, so only one document can be
 * locked at a time: Lock throws if it is called again before Unlock, which detaches both handlers.
 * Three overrule classes at the end block erasing, grip editing, stretching, exploding and
 * transforming, either by throwing NotApplicable or by doing nothing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CadPlugin.Common.CAD
{
    class DocumentUserLock
    {
        /// <summary>
        /// Upper-cased command names, each also with a leading underscore, for which the warning is
        /// suppressed; every Lock call rebuilds this set.
        /// </summary>
        private static HashSet<string> skipCommands;
        static EraseOverrule eraseRule = null;
        static Overrule objectOverrule = new EraseObjectOverrule();
        static Overrule gripOverrule = new EraseGripOverrule();
        static Overrule transformOverrule = new EraseTransformOverrule();
        static bool previousOverruling = false;
        /// <summary>
        /// Holds the command-start handler while a lock is active; a non-null value is what Lock
        /// treats as already locked.
        /// </summary>
        static CommandEventHandler preventUndo = null;

        /// <summary>
        /// Name used in the warning text; when it is null the message speaks of a locked document
        /// instead.
        /// </summary>
        static string Owner = null;

        public static void Lock(Document doc, string owner = null, IEnumerable<string> dontShowForCommands = null)
        {
            Owner = owner;
            if (preventUndo != null)
                throw new InvalidOperationException("Document is already locked!");
            // A null list gives an empty set, so every command warns. For example, "move" and
            // "Move" both survive Distinct, both become MOVE, and the set holds MOVE and _MOVE
            // once each; a null entry would throw on ToUpper.
            var commands = (dontShowForCommands ?? new string[0])
                .Distinct()
                .Select(x => x.ToUpper())
                .SelectMany(x => new[] { x, "_" + x });
            skipCommands = new HashSet<string>(commands);
            doc.Editor.SelectionAdded += Editor_SelectionAdded;
            eraseRule = new EraseOverrule();
            preventUndo = Doc_CommandWillStart;
            doc.CommandWillStart += preventUndo;
        }

        private static void Doc_CommandWillStart(object sender, CommandEventArgs e)
        {
            // The global name is upper-cased to match the set, so the check ignores case.
            if (skipCommands.Contains(e.GlobalCommandName.ToUpper()))
                return;
            MessageBox.Show("Starting a command while " + (Owner != null ? Owner + " is opened": "document is locked ") + " has unpredictable behavior!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        private static void DocumentManager_DocumentLockModeChanged(object sender, DocumentLockModeChangedEventArgs e)
        {
            e.Veto();
        }
        /// <summary>
        /// Started drops the held erase rule if there is one, and Finished assigns a new instance
        /// whether or not one was held.
        /// </summary>
        public static void TemporaryAllowStarted()
        {
            if (eraseRule == null)
                return;
            eraseRule = null;
        }
        public static void TemporaryAllowFinished()
        {
            eraseRule = new EraseOverrule();
        }
        private static void Editor_SelectionAdded(object sender, SelectionAddedEventArgs e)
        {
            
            // Each pass removes the highest remaining index, walking down to 0.
            for (int i = e.AddedObjects.Count - 1; i >= 0; i--)
            {
                // Removing from the top keeps each index still to be visited valid; with three
                // added objects it removes 2, then 1, then 0, so nothing picked stays selected.
                e.Remove(i); 
            }
        }
        public static void Unlock(Document doc)
        {

            // Detaching by method removes the same delegate that Lock attached, and clearing
            // preventUndo lets Lock run again; Owner and skipCommands keep their last values.
            doc.CommandWillStart -= Doc_CommandWillStart;
            doc.Editor.SelectionAdded -= Editor_SelectionAdded;
            eraseRule = null;
            preventUndo = null;

        }
    }
    /// <summary>
    /// Its Erase override has an empty body and does not call the base implementation.
    /// </summary>
    class EraseObjectOverrule:ObjectOverrule
    {
        public override void Erase(DBObject dbObject, bool erasing)
        {
        }
    }
    
    /// <summary>
    /// Every grip or stretch query and move on an entity routed here throws NotApplicable.
    /// </summary>
    class EraseGripOverrule:GripOverrule
    {
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Autodesk.AutoCAD.Geometry.Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
        public override void MoveGripPointsAt(Entity entity, GripDataCollection grips, Autodesk.AutoCAD.Geometry.Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
        public override void GetStretchPoints(Entity entity, Autodesk.AutoCAD.Geometry.Point3dCollection stretchPoints)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
        public override void GetGripPoints(Entity entity, Autodesk.AutoCAD.Geometry.Point3dCollection gripPoints, Autodesk.AutoCAD.Geometry.IntegerCollection snapModes, Autodesk.AutoCAD.Geometry.IntegerCollection geometryIds)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
        public override void MoveGripPointsAt(Entity entity, Autodesk.AutoCAD.Geometry.IntegerCollection indices, Autodesk.AutoCAD.Geometry.Vector3d offset)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
        public override void MoveStretchPointsAt(Entity entity, Autodesk.AutoCAD.Geometry.IntegerCollection indices, Autodesk.AutoCAD.Geometry.Vector3d offset)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
    }
    /// <summary>
    /// Exploding and transforming an entity routed here both throw NotApplicable.
    /// </summary>
    class EraseTransformOverrule:TransformOverrule
    {
        public override void Explode(Entity entity, DBObjectCollection entitySet)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
        public override void TransformBy(Entity entity, Autodesk.AutoCAD.Geometry.Matrix3d transform)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
    }
}
