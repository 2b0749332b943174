/*
 * Manages a labelled area annotation made of an MText and a closed four-vertex polyline frame
 * around it. Extension-dictionary entries link the two entities to each other and link the MText
 * to an Area. Create builds and links the entities; Load rebuilds an instance from either entity
 * after checking that each one's stored personal id equals its own handle. Neither Create nor Load
 * restores Area or Tables, so InitializeTables and AddNewArea or AddExistingArea must run before
 * Tables, Refresh or ToString are used. Refresh writes the text as prefix, area boundary length
 * and suffix, first taking back any prefix and suffix typed directly into the MText, then refits
 * the frame around the text.
 */
using CadPlugin.Common;
using myHelpers;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;

#pragma warning disable IDE0021 // Konvertieren in Ausdruckstextkörper für Methoden
namespace CadPlugin.LinetypeToolbars.Data
{
    class Attribute
    {
        /// <summary>
        /// Key under which the frame polyline stores the ObjectId of its MText; GetMainObject
        /// follows the same key from a polyline.
        /// </summary>
        public static readonly string ExtensionId = ExtensionDictionaryEntries.AttributeTextLinkId;

        /// <summary>
        /// Transaction that this Attribute is open for editing in.
        /// When saving and then loadin the TransactionDataObject is automatically closed and the attribute is delted so no need to care about it.
        /// </summary>
        public TransactionData Transaction { get; private set; }
        public Area Area { get; private set; }
        /// <summary>
        /// Throws until InitializeTables has run; the private setter needs a List&lt;Table&gt;
        /// because of the cast.
        /// </summary>
        public IList<Table> Tables
        {
            get
            {
                return this.__Tables ?? throw new InvalidOperationException("Tables are not initialized!");
            }
            private set
            {
                this.__Tables = (List<Table>)value;
            }
        }
        private List<Table> __Tables = null;
        /// <summary>
        /// Identity of the attribute: Equals, GetHashCode and the node manager registration all use
        /// this MText's ObjectId.
        /// </summary>
        public Entity MainEntity { get { return this.Text; } }
        public MText Text { get; private set; }
        public Polyline Boundary { get; private set; }
        public string Prefix { get; private set; }
        public string Suffix { get; private set; }
        /// <summary>
        /// Total length of the linked Area's boundary polyline; reading it while no Area is
        /// attached throws NullReferenceException.
        /// </summary>
        public double Content { get { return this.Area.Boundary.Length; } }
        static public string DefaultSuffixText = "m";
        /// <summary>
        /// Displayed text, e.g. prefix "A" and suffix "m" give "A = &lt;length&gt; m", with the
        /// length formatted by ToStringInvariant(2).
        /// </summary>
        string AllText
        {
            get
            {
                return Prefix + " = " + Content.ToStringInvariant(2) + " " + Suffix;
            }
        }
        #region Construction


        /// <summary>
        /// Private, so instances come only from Create or Load; Load overwrites both defaults with
        /// the stored values.
        /// </summary>
        private Attribute()
        {
            this.Prefix = "";
            this.Suffix = DefaultSuffixText;
        }

        /// <summary>
        /// Reads the Area link stored on the MText under Area.ExtensionId; returns ObjectId.Null
        /// when there is no text or no stored link.
        /// </summary>
        public ObjectId GetAreaId()
        {
            if (Text != null)
            {
                ObjectId? oId = Text.LoadFromExtensionDataObjectId(Transaction.Transaction, Transaction.Database, Area.ExtensionId);
                if (oId.HasValue)
                    return oId.Value;
            }

            return ObjectId.Null;
        }
        /// <summary>
        /// Attaches a newly created Area and records its main entity on the MText. It refuses when
        /// a link already exists, so one attribute never points at two areas, and the Area must
        /// already have its boundary polyline.
        /// </summary>
        public void AddNewArea(Area ar)
        {
            if (ar.Boundary == null)
                throw new ArgumentException("Area does not contain Polyline object!");

            ObjectId oId = GetAreaId();
            if (oId != ObjectId.Null)
                throw new InvalidOperationException("Adding new area when there is existing one!");
            Area = ar;
            // Writing extension data needs the MText open for write, so a read-only open is
            // upgraded first.
            if (!Text.IsWriteEnabled)
                Text.UpgradeOpen();
            Text.SaveExtensionDataObjectId(Transaction.Transaction, ar.MainEntity.ObjectId, Area.ExtensionId);
        }

        /// <summary>
        /// Used when loading: the Area must be the one whose ObjectId is already stored on the
        /// MText, and .Value throws InvalidOperationException when no link is stored at all.
        /// </summary>
        public void AddExistingArea(Area a)
        {
            if (Text.LoadFromExtensionDataObjectId(Transaction.Transaction, Transaction.Database, Area.ExtensionId).Value != a.MainEntity.ObjectId)
            {
                throw new ArgumentException("Attribute provided to Area is not the one referenced by the Area");
            }
            Area = a;
        }

        /// <summary>
        /// Appends the table id as a Text-typed value to the TableId entry, which InitializeTables
        /// reads back. A table already in the list, by Table equality, is neither added nor stored
        /// again.
        /// </summary>
        public void AddTable(Table t)
        {
            if (!Tables.Contains(t))
            {
                Tables.Add(t);
                Text.AppendExtensionDataValue(Transaction.Transaction, ExtensionDictionaryEntries.TableId, new TypedValue((int)DxfCode.Text, t.Id));
            }
        }
        /// <summary>
        /// Mirror of AddTable: it removes the table from the list and the matching stored value
        /// only when the table is present.
        /// </summary>
        public void RemoveTable(Table t)
        {
            if (Tables.Contains(t))
            {
                Tables.Remove(t);
                Text.RemoveExtensionDataValue(Transaction.Transaction, ExtensionDictionaryEntries.TableId, new TypedValue((int)DxfCode.Text, t.Id));
            }
        }

        /// <summary>
        /// Stores the new prefix and drops the remembered current text. The next Refresh then finds
        /// no previous text to compare with and does not parse the old contents back over the new
        /// prefix. Refresh passes false here so this method does not call Refresh again.
        /// </summary>
        public void SetNewPrefix(string prefix, bool refresh = true)
        {
            this.Prefix = prefix;
            if (!Text.IsWriteEnabled)
                Text.UpgradeOpen();
            Text.SaveExtensionDataString(Transaction.Transaction, ExtensionDictionaryEntries.AttributePrefix, prefix);
            Text.RemoveFromExtensionData(Transaction.Transaction, ExtensionDictionaryEntries.AttributeCurrentText);
            if (refresh)
                Refresh();
        }
        /// <summary>
        /// Same steps as SetNewPrefix, for the unit suffix.
        /// </summary>
        public void SetNewSuffix(string suffix, bool refresh = true)
        {
            this.Suffix = suffix;
            if (!Text.IsWriteEnabled)
                Text.UpgradeOpen();
            Text.SaveExtensionDataString(Transaction.Transaction, ExtensionDictionaryEntries.AttributeSuffix, suffix);
            Text.RemoveFromExtensionData(Transaction.Transaction, ExtensionDictionaryEntries.AttributeCurrentText);
            if (refresh)
                Refresh();
        }


        /// <summary>
        /// Builds Tables from the ids stored under TableId, resolving each one through the object
        /// manager. Ids whose table is no longer found are skipped with a debug message, so the
        /// list can be shorter than the stored entries; a missing entry gives an empty list.
        /// </summary>
        public void InitializeTables()
        {
            this.Tables = new List<Table>();
            var d = Text.LoadExtensionData(Transaction.Transaction, ExtensionDictionaryEntries.TableId);
            if (d.ContainsKey(ExtensionDictionaryEntries.TableId))
            {
                TypedValue[] values = d[ExtensionDictionaryEntries.TableId];
                foreach (TypedValue v in values)
                {
                    Table t = Transaction.ObjectManager.LoadExistingTable(v.Value as string);
                    if (t == null)
                        System.Diagnostics.Debug.WriteLine("Requested table not found!!!");
                    if (t != null)
                        Tables.Add(t);
                }
            }


        }

        #endregion Construction


        #region Modifying content


        /// <summary>
        /// Returns only the frame and the text; the Area's entities are not included.
        /// </summary>
        public IEnumerable<Entity> GetAllEntities()
        {
            List<Entity> toRet = new List<Entity>();
            toRet.Add(Boundary);
            toRet.Add(Text);
            return toRet;
        }


        /// <summary>
        /// Optionally moves the text, then takes prefix and suffix from any manual edit, rewrites
        /// the contents and resizes the frame.
        /// </summary>
        public void Refresh(Point3d? point = null)
        {
            if (!Text.IsWriteEnabled)
                Text.UpgradeOpen();
            if (point.HasValue)
            {
                Text.Location = point.Value;
            }

            // allow changing attribute
            string text = Text.Contents;
            // This is the text saved by the last Refresh. When it differs from the current
            // contents the user edited the MText, so prefix and suffix are parsed from that edit;
            // a null value, left by SetNewPrefix or SetNewSuffix, skips parsing.
            string lastText = Text.LoadExtensionString(Transaction.Transaction, ExtensionDictionaryEntries.AttributeCurrentText);
            if (lastText != null && lastText != text)
            {
                bool addedInPlace = true;
                // Example: "A=12.50 m" gives index 1, prefix "A", remainder "12.50 m", last space
                // at 5 and suffix "m". With no "=", or one at position 0, the whole text becomes
                // the prefix and the suffix is kept.
                int index = text.LastIndexOf("=");
                if (index < 1)
                {
                    // not present, so simply overwrite all
                    index = text.Length;
                    addedInPlace = false;
                }
                this.SetNewPrefix(text.Substring(0, index), false);
                if (addedInPlace)
                {
                    text = text.Substring(index + 1).Trim();

                    // With no space after the "=", as in "A=12.50", endPos is -1 and the suffix
                    // stays unchanged.
                    int endPos = text.LastIndexOf(" "); // last space is possible separator of values
                    if (endPos >= 1 && endPos < text.Length + 1)
                    {
                        string suffix = text.Substring(endPos + 1);
                        this.SetNewSuffix(suffix, false);
                    }
                }
            }


            // Location is read after a possible move, and GeometricExtents after the new contents
            // are set, so the frame fits the final text.
            Point3d loc = Text.Location;
            string textToSet = AllText;
            Text.Contents = textToSet;
            Text.SaveExtensionDataString(Transaction.Transaction, ExtensionDictionaryEntries.AttributeCurrentText, textToSet);
            Extents3d ext = Text.GeometricExtents;
            // The margin is 1.2 text heights on each side, measured from the text location. With
            // height 2.5 and extents of 20 by 2.5, the frame is 26 by 8.5 and starts 3 left of and
            // 3 above the location.
            double spaceX = Text.TextHeight * 1.2;
            double spaceY = Text.TextHeight * 1.2;
            Point2d startPoint = new Point2d(loc.X - spaceX, loc.Y + spaceY);
            double width = ext.MaxPoint.X - ext.MinPoint.X + 2 * spaceX;
            double height = ext.MaxPoint.Y - ext.MinPoint.Y + 2 * spaceY;
            if (!Boundary.IsWriteEnabled)
                Boundary.UpgradeOpen();

            // Overwrites the four vertices added in Create, going right, down and left from the
            // start point.
            Boundary.SetPointAt(0, startPoint);
            Boundary.SetPointAt(1, startPoint.Add(new Vector2d(width, 0)));
            Boundary.SetPointAt(2, startPoint.Add(new Vector2d(width, -height)));
            Boundary.SetPointAt(3, startPoint.Add(new Vector2d(0, -height)));

        }

        /// <summary>
        /// Unregisters the MText from the node manager, then erases text and frame, skipping any
        /// entity already erased; the Area is left untouched.
        /// </summary>
        public void Delete()
        {
            ToolbarNodManager.RemoveAttribute(Transaction, Text.ObjectId);
            if (!Text.IsErased)
            {
                if (!Text.IsWriteEnabled)
                    Text.UpgradeOpen();
                Text.Erase();
            }
            if (!Boundary.IsErased)
            {
                if (!Boundary.IsWriteEnabled)
                    Boundary.UpgradeOpen();
                Boundary.Erase();
            }
        }
        #endregion Modifying content


        /// <summary>
        /// Type filter only: it reads no extension data, so any polyline, hatch or MText passes.
        /// </summary>
        public static bool IsAttributeObjectType(Entity ent)
        {
            return ent is Polyline || ent is Hatch || ent is MText;

        }

        /// <summary>
        /// Opens erased links too, so a frame whose text was erased still counts as an attribute
        /// entity.
        /// </summary>
        public static bool IsAttributeEntity(TransactionData data, Entity e)
        {

            bool isA = false;
            MText t = GetMainObject(data, e, true);
            if (t != null)
                isA = true;
            return isA;
        }


        /// <summary>
        /// Creates the entities in model space, stamps each with its own handle as ObjectPersonalId
        /// for Load's check, and links text and frame in both directions. The unit-square vertices
        /// only give the polyline the four points that Refresh moves. The hatch is erased before
        /// returning, and the result has no Area and uninitialized Tables.
        /// </summary>
        public static Attribute Create(TransactionData data, SingleLinetypeData linetypeData)
        {
            Attribute toReturn = new Attribute();
            toReturn.Transaction = data;
            Hatch hatch = data.Transaction.CreateEntity<Hatch>(data.ModelSpace);
            Polyline p = data.Transaction.CreateEntity<Polyline>(data.ModelSpace);
            MText text = data.Transaction.CreateEntity<MText>(data.ModelSpace);
            hatch.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, hatch.ObjectId.Handle.ConvertToString());
            p.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, p.ObjectId.Handle.ConvertToString());
            text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, text.ObjectId.Handle.ConvertToString());
            toReturn.Text = text;
            toReturn.Boundary = p;
            text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, text.ObjectId.Handle.ConvertToString());
            p.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, p.ObjectId.Handle.ConvertToString());
            hatch.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, hatch.ObjectId.Handle.ConvertToString());
            text.TextHeight = linetypeData.TextSize;
            text.BackgroundFill = true;
            text.BackgroundScaleFactor = 1.5;
            p.Closed = true;


            p.Color = Autodesk.AutoCAD.Colors.Color.FromColor(linetypeData.LinetypeType.PatternColor.ToColor());

            p.AddVertexAt(0, new Point2d(), 0, 0, 0);
            p.AddVertexAt(1, new Point2d(1, 0), 0, 0, 0);
            p.AddVertexAt(2, new Point2d(1, -1), 0, 0, 0);
            p.AddVertexAt(3, new Point2d(0, -1), 0, 0, 0);

            linetypeData.ApplyPattern(p);
            hatch.Erase();
            ToolbarNodManager.AddAttribute(data, text.ObjectId);
            toReturn.Text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription, ExtensionDictionaryEntries.DescriptionAttributeText);
            toReturn.Text.SaveExtensionDataObjectId(data.Transaction, p.ObjectId, ExtensionDictionaryEntries.AttributePolylineLinkId);
            toReturn.Text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.AttributePrefix, toReturn.Prefix);
            toReturn.Text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.AttributeSuffix, toReturn.Suffix);
            toReturn.Text.SaveExtensionData(data.Transaction, ExtensionDictionaryEntries.TableId);

            toReturn.Boundary.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription, ExtensionDictionaryEntries.DescritptionAttributePolyline);
            toReturn.Boundary.SaveExtensionDataObjectId(data.Transaction, text.ObjectId, ExtensionDictionaryEntries.AttributeTextLinkId);

            data.Editor.Regen();
            return toReturn;
        }


        /// <summary>
        /// An MText qualifies only when its group description marks it as attribute text, and a
        /// polyline qualifies through its AttributeTextLinkId link at index 0. Any other entity, or
        /// a missing or null link, gives null, and the cast throws if the link leads to an object
        /// that is not an MText.
        /// </summary>
        public static MText GetMainObject(TransactionData data, Entity ent, bool openErased = false)
        {


            if (ent is MText)
            {
                if (ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription) == ExtensionDictionaryEntries.DescriptionAttributeText)
                    return ent as MText;
            }
            else if (ent is Polyline)
            {
                ObjectId? oId = ent.LoadFromExtensionDataObjectId(data.Transaction, data.Database, ExtensionDictionaryEntries.AttributeTextLinkId, 0);
                if (oId.HasValue && oId.Value != ObjectId.Null)
                {
                    return (MText)data.Transaction.GetObject(oId.Value, OpenMode.ForRead, openErased);
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds an attribute without Area or Tables. Each entity involved must carry its own
        /// handle as ObjectPersonalId, otherwise the listed keys are removed from it and null is
        /// returned. Null is also returned when no frame polyline can be opened.
        /// </summary>
        public static Attribute Load(TransactionData data, Entity ent, bool openErased = false)
        {

            MText t = GetMainObject(data, ent, openErased);

            if (t == null)
                return null;


            Attribute toRet;

            // All keys an attribute can write; they are removed together when the stored data no
            // longer matches the entity.
            string[] id = new string[]{ExtensionDictionaryEntries.AttributePolylineLinkId, ExtensionDictionaryEntries.AttributeTextLinkId,
                    ExtensionDictionaryEntries.AttributeCurrentText, ExtensionDictionaryEntries.AttributePrefix,
                    ExtensionDictionaryEntries.AttributeSuffix, ExtensionDictionaryEntries.AreaPolylineLinkId,
                    ExtensionDictionaryEntries.TableId, ExtensionDictionaryEntries.ObjectGroupTypeDescription,
                    ExtensionDictionaryEntries.ObjectPersonalId };
            bool valid = true;
            string handle = t.ObjectId.Handle.ConvertToString();
            if (t.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId) != handle)
            {
                t.RemoveFromExtensionData(data.Transaction, id); // extension dictionary is as ghost without reference
                System.Diagnostics.Debug.WriteLine("Removed from ExtensionDictionary! (attribute not found in attribute). id= " + ent.ObjectId.ToString());
                valid = false;
            }
            // When loading starts from the frame, the frame's own stamp is checked as well.
            if (t != ent)
            {
                handle = ent.ObjectId.Handle.ConvertToString();
                if (ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId) != handle)
                {
                    ent.RemoveFromExtensionData(data.Transaction, id); // extension dictionary is as ghost without reference
                    valid = false;
                }
            }
            if (!valid)
                return null;

            toRet = new Attribute();
            toRet.Prefix = t.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.AttributePrefix);
            toRet.Suffix = t.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.AttributeSuffix);
            toRet.Transaction = data;


            toRet.Text = t;




            {
                ObjectId? oId = t.LoadFromExtensionDataObjectId(data.Transaction, data.Database, ExtensionDictionaryEntries.AttributePolylineLinkId);
                if (oId.HasValue && oId.Value != ObjectId.Null)
                {
                    toRet.Boundary = data.Transaction.GetObject(oId.Value, OpenMode.ForRead, openErased) as Polyline;
                }
            }



            if (toRet.Boundary == null)
                toRet = null;
            // will be loaded on demand (because when loading whole Toolbar..it is probably not good idea to load everything!
            return toRet;
        }


        /// <summary>
        /// Two instances are equal when they wrap the same MText, whatever their frame, area or
        /// tables. The hash uses that MText's handle, so it agrees with Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Attribute a))
                return false;
            return a.MainEntity.ObjectId == this.MainEntity.ObjectId;
        }
        public override int GetHashCode()
        {
            return this.MainEntity.ObjectId.Handle.Value.GetHashCode();
        }

        public override string ToString()
        {

            return "Attribute: " + MainEntity.ObjectId.ToString() + " Tables: " + Tables.Count;

        }

    }
}
