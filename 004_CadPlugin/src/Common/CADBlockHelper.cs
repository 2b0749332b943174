/*
 * Static helpers for AutoCAD block definitions and block references: they create definitions in
 * the block table, delete a definition together with its references and contents, import
 * definitions from external DWG files, insert references with attribute values, rescale references
 * without changing attribute text height, and read or write attribute values. Every method works
 * through a transaction, wrapper or database passed in by the caller, and only
 * DeleteBlock(Document, ...) and LoadBlockFromOutside open and commit a transaction of their own.
 * LoadBlockAttributes is meant to run before CreateBlockReferenceASCII, because it imports the
 * definition and fills the list of attribute definition ids that the second method reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;

using Autodesk.AutoCAD.Geometry;

using MyExceptions;
using MyUtilities.Extensions;
using CadPlugin.Tools;

using Utilities = MyUtilities.Helpers.Utilities;
using Point2d = MyUtilities.Geometry.Point2d;
using Group = _123ASCII.Group;
using MyLog;
using MyUtilities.Helpers;
using _123ASCII;

namespace CadPlugin.Common
{
    static class CADBlockHelper
    {
        /// <summary>
        /// Layout records such as model space are entries of the block table too, so their names
        /// also return true here.
        /// </summary>
        public static Boolean DoesBlockNameExist( TransactionWrapper tw, String name)
        {
            return tw.BlockTable.Has(name);
        }


        /// <summary>
        /// Deferred iterator: each record is opened only when the caller advances, so the wrapper's
        /// transaction must stay open until enumeration ends; layout records are yielded as well.
        /// </summary>
        public static IEnumerable<String> GetBlockNames(TransactionWrapper tw)
        {
            foreach (ObjectId item in tw.BlockTable)
            {
                var rec = tw.Tr.GetObject(item, OpenMode.ForRead) as BlockTableRecord;
                if (rec == null) continue;
                yield return rec.Name;
            }
        }


        /// <summary>
        /// Each MText becomes an attribute definition. The entities and MTexts must be new objects
        /// not yet in a database, because they are appended to the record and registered with the
        /// transaction. A taken name throws DuplicateObjectException before anything is changed.
        /// </summary>
        public static ObjectId CreateNewBlockWithAttributes(TransactionWrapper tw, String name, Entity[] entities, MText[] attributes)
        {
            if (tw.BlockTable.Has(name)) throw new DuplicateObjectException(String.Format("Block with name {0} already exists!", name));
            // Add needs the table open for write; the upgrade runs only when it is not writable
            // yet, because upgrading an object already open for write raises an error.
            if (tw.BlockTable.IsWriteEnabled == false) tw.BlockTable.UpgradeOpen();
            if (tw.ModelSpace.IsWriteEnabled == false) tw.ModelSpace.UpgradeOpen();

            var record = new BlockTableRecord { Name = name };

            // Add puts the record into the table and returns its id; AddNewlyCreatedDBObject ties
            // it to the transaction, so it is committed or dropped together with the transaction.
            var blockId = tw.BlockTable.Add(record);
            tw.Tr.AddNewlyCreatedDBObject(record, true);

            foreach (var entity in entities)
            {
                record.AppendEntity(entity);
                tw.Tr.AddNewlyCreatedDBObject(entity, true);
            }
            
            foreach (var attribute in attributes)
            {
                var ad = new AttributeDefinition();

                // The tag comes from the raw Contents, which can carry MText formatting codes,
                // while the default value comes from Text, the plain string; an MText without
                // formatting gives the same string to both.
                ad.Tag = attribute.Contents;
                // Location is read in the definition's own coordinates, so the attribute keeps the
                // MText's offset from the block origin in every reference.
                ad.Position = attribute.Location;
                ad.TextString = attribute.Text;
                ad.Height = attribute.TextHeight;
                ad.Color = attribute.Color;
                // A null or empty layer name leaves the definition on the layer it got when it was
                // created.
                if(!string.IsNullOrEmpty(attribute.Layer))
                    ad.Layer = attribute.Layer;
                record.AppendEntity(ad);
                tw.Tr.AddNewlyCreatedDBObject(ad, true);
            }

            return blockId;
        }



        /// <summary>
        /// Same steps as CreateNewBlockWithAttributes without attribute definitions; because of
        /// params, zero entities give an empty definition.
        /// </summary>
        public static ObjectId CreateNewBlock(TransactionWrapper tw, String name, params Entity[] entities)
        {
            if (tw.BlockTable.Has(name)) throw new DuplicateObjectException(String.Format("Block with name {0} already exists!", name));
            if (tw.BlockTable.IsWriteEnabled == false) tw.BlockTable.UpgradeOpen();
            if (tw.ModelSpace.IsWriteEnabled == false) tw.ModelSpace.UpgradeOpen();

            var record = new BlockTableRecord { Name = name };

            var blockId = tw.BlockTable.Add(record);
            tw.Tr.AddNewlyCreatedDBObject(record, true);
            
            foreach (var entity in entities)
            {
                record.AppendEntity(entity);
                tw.Tr.AddNewlyCreatedDBObject(entity, true);
            }
            return blockId;
        }


        /// <summary>
        /// Wraps the transactional overload in its own transaction; if that call throws, Commit is
        /// skipped and nothing is saved.
        /// </summary>
        public static void DeleteBlock(Document doc, String blockName)
        {
            using (TransactionWrapper tw = doc.StartTransaction())
            {
                DeleteBlock(tw, blockName);
                tw.Commit();

            }
           
        }


        /// <summary>
        /// Erases in a fixed order: every reference, then every entity inside the definition, then
        /// the record itself. A missing name throws KeyNotFoundException before the drawing is
        /// touched.
        /// </summary>
        public static void DeleteBlock(TransactionWrapper tw, String blockName)
        {
            if (tw.BlockTable.Has(blockName) == false) throw new KeyNotFoundException(String.Format("Unable to delete Block. Name ({0}) not found!", blockName));
            if (tw.BlockTable.IsWriteEnabled == false) tw.BlockTable.UpgradeOpen();
            if (tw.ModelSpace.IsWriteEnabled == false) tw.ModelSpace.UpgradeOpen();

            // Opened for write because the record is erased at the end.
            BlockTableRecord blockTable = tw.GetObjectWrite<BlockTableRecord>(tw.BlockTable[blockName], false);

            // Get all block references
            foreach (ObjectId btrId in blockTable.GetBlockReferenceIds(true, true))
            {
                // References are erased first, so no reference is left pointing at a definition
                // that has been erased.
                DBObject btr = tw.GetObjectWrite<DBObject>(btrId, false);
                btr.Erase();
            }


            // Each entity owned by the definition is erased one by one before its owner record.
            foreach (ObjectId entity in blockTable)
            {
                DBObject ent = tw.GetObjectWrite<DBObject>(entity, false);
                ent.Erase();
            }
            // Erasing the record also removes its name from the table.
            blockTable.Erase();
        }


        /// <summary>
        /// Imports the definition from fullBlockPath only when blockName is absent. It then returns
        /// the record, open for write, through ref and appends the id of each attribute definition
        /// to attributesId. The list is appended to and never cleared, so reusing one list for two
        /// calls repeats ids. blockTable must belong to db and be reachable through tr.
        /// </summary>
        public static void LoadBlockAttributes(BlockTable blockTable, ref BlockTableRecord blockRecord, String blockName, String fullBlockPath, Database db, List<ObjectId> attributesId, Transaction tr)
        {
            if (!blockTable.Has(blockName))
            {
                using (var sourceDb = new Database(false, true))
                {
                    // Database(false, true) builds an empty database with no default drawing and
                    // no document; ReadDwgFile throws on a missing or unreadable file before db is
                    // changed.
                    sourceDb.ReadDwgFile(fullBlockPath, FileOpenMode.OpenForReadAndReadShare, false, "");
                    // Insert copies the model space of the source drawing into db as a definition
                    // named blockName.
                    ObjectId posImportedBlockId = db.Insert(blockName, sourceDb, false);
                }
            }

            // Reference block.
            blockRecord = tr.GetObject(blockTable[blockName], OpenMode.ForWrite) as BlockTableRecord;
            
            // Collect Attribute ID's.
            foreach (ObjectId objectId in blockRecord)
            {
                DBObject obj = tr.GetObject(objectId, OpenMode.ForRead);
                // Only attribute definitions are collected; other geometry in the record is
                // skipped.
                if (obj as AttributeDefinition != null) attributesId.Add(objectId);
            }
        }


        /// <summary>
        /// Places one reference of block at pt3 on group.Layer and fills one attribute reference
        /// for each id in attributesId, so the list from LoadBlockAttributes has to describe this
        /// same block.
        /// </summary>
        public static BlockReference CreateBlockReferenceASCII(Point3d pt3, BlockTableRecord modelSpace, BlockTableRecord block, List<ObjectId> attributesId, Group group, Transaction tr, List<string> row)
        {
            var blockRef = new BlockReference(pt3, block.Id);
            modelSpace.AppendEntityCurrentLayer(blockRef);
            // The layer set while appending is overwritten here with the group's layer.
            blockRef.Layer = group.Layer;
            tr.AddNewlyCreatedDBObject(blockRef, true);

            foreach (ObjectId attID in attributesId)
            {
                // The definition itself is opened for write and its TextString replaced, so
                // SetAttributeFromBlock copies the row value into the new reference; the
                // definition keeps the last value written to it.
                AttributeDefinition att = tr.GetObject(attID, OpenMode.ForWrite) as AttributeDefinition;
                MyAttribute ma = group.GetAttribute(att.Tag);
                // Value is Prefix + (fixed Value, or the row cell at Column) + Sufix. Example:
                // Prefix "P", Column 2, Sufix "m", row ["a","b","7"] gives "P7m"; Column 5 on the
                // same row is out of range and gives "Pm".
                string value = ma.Prefix + ((ma.FixedValue) ? ma.Value : (row.Count > ma.Column ? row[ma.Column] : "")) + ma.Sufix;

                AttributeReference ar = new AttributeReference();
                att.TextString = value;
                // BlockTransform maps definition coordinates to the reference's insertion point,
                // scale and rotation, so the attribute lands relative to pt3.
                Matrix3d matrix = blockRef.BlockTransform;
                ar.SetAttributeFromBlock(att, matrix);
                blockRef.AttributeCollection.AppendAttribute(ar);
                tr.AddNewlyCreatedDBObject(ar, true);
            }
            return blockRef;
        }



        /// <summary>
        /// Imports dirPath + blockName + ".dwg" into db under blockName, inside a transaction of
        /// its own, and does nothing when the name already exists. The path is built by plain
        /// concatenation, so dirPath must end with a separator: "lib/" and "Pump" give
        /// "lib/Pump.dwg".
        /// </summary>
        public static void LoadBlockFromOutside(Database db, String dirPath, string blockName)
        {
            
             using (Transaction tr = db.TransactionManager.StartTransaction())
             {
                 var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                 if (!bt.Has(blockName))
                 {
                     using (var sourceDB = new Database(false, true))
                     {
                         var path = dirPath + blockName + ".dwg";
                         // A missing file is logged and thrown as FileNotFoundException; the
                         // transaction is then disposed without Commit.
                         if (!File.Exists(path))
                         {
                             MyTraceSource.Error($"Block: {blockName} is not found on: <{dirPath}>");
                             throw new FileNotFoundException(path);
                         }
                         sourceDB.ReadDwgFile(path, FileOpenMode.OpenForReadAndReadShare, false, "");
                         ObjectId posImportedBlockId = db.Insert(blockName, sourceDB, false);
                     }
                 }
                 // Commits even when nothing was imported, which only ends the transaction that
                 // opened the table.
                 tr.Commit();
             }
        }


        /// <summary>
        /// Tries to create block with given name, point and atributes name/value.
        /// If block doesn't exist in BlockTable, null is returned, otherwise BlockReference is returned.
        /// </summary>
        public static BlockReference CreateBlockReference(Transaction tr, BlockTable bt, BlockTableRecord modelSpace, string blockName, Point3d insertionPoint, Dictionary<string, string> attNameValue,
            Dictionary<String, Color> attNameColor = null)
        {
            // A missing definition returns before model space is upgraded or anything is added.
            if (!bt.Has(blockName)) return null;

            var btr = tr.GetObject(bt[blockName], OpenMode.ForRead) as BlockTableRecord;

            BlockReference br = new BlockReference(insertionPoint, btr.Id);

            // Model space is upgraded only when it is still open for read, since the new reference
            // is appended to it.
            if(!modelSpace.IsWriteEnabled)
                modelSpace.UpgradeOpen();
            modelSpace.AppendEntity(br);
            tr.AddNewlyCreatedDBObject(br, true);

            
            // Definitions without attributes skip the scan of their entities.
            if (btr.HasAttributeDefinitions)
            {
                foreach (ObjectId id in btr)
                {
                    var dbObj = tr.GetObject(id, OpenMode.ForRead);

                    if (dbObj is AttributeDefinition)
                    {
                        AttributeDefinition attDef = (AttributeDefinition)dbObj;

                        var attName = attDef.Tag;
                        AttributeReference attRef = new AttributeReference();
                        br.AttributeCollection.AppendAttribute(attRef);
                        tr.AddNewlyCreatedDBObject(attRef, true);

                        // SetAttributeFromBlock copies the definition's properties through the
                        // block transform; the color and position set after it replace what it
                        // copied.
                        attRef.SetAttributeFromBlock(attDef, br.BlockTransform);
                        if (attNameColor != null && attNameColor.ContainsKey(attName))
                        {
                            attRef.Color = attNameColor[attName];
                        }
                        // Example: a definition position of (1,2,0) in a reference inserted at
                        // (10,10,0) with no scale or rotation becomes (11,12,0).
                        attRef.Position = attDef.Position.TransformBy(br.BlockTransform);

                        // Tags absent from attNameValue get an empty string rather than the
                        // definition's default text; lookup uses the dictionary's own comparer.
                        string attValue = "";
                        if (attNameValue.ContainsKey(attName))
                            attValue = attNameValue[attName];

                        attRef.TextString = attValue;
                    }
                }
            }
            return br;
        }



        /// <summary>
        /// Scales br about its insertion point. With scaleAttributes the whole reference,
        /// attributes included, is transformed. Otherwise each attribute's height, text and offset
        /// from the first attribute are saved and put back after scaling. Only the first
        /// attribute's offset from the insertion point is stretched, so the attribute stack moves
        /// with the geometry but keeps its spacing. Example: insertion point (0,0), attributes at
        /// (3,4) and (3,2), scale 2: they end at (6,8) and (6,6), still 2 apart.
        /// </summary>
        public static void ScaleBlockReference(Transaction tr, BlockReference br, double scale, bool scaleAttributes = false)
        {
            if (scaleAttributes)
            {
                var scaleMatr = Matrix3d.Scaling(scale, br.Position);
                br.TransformBy(scaleMatr);
            }
            else
            {
                // Each tuple holds the attribute reference, its original height, its XY offset
                // from the first attribute (Z keeps the absolute Z) and its original text.
                List<Tuple<AttributeReference, double, Vector3d, String>> list = new List<Tuple<AttributeReference, double, Vector3d, String>>();

                Vector2d v = new Vector2d(0, 0);
                Vector2d hv = new Vector2d(0, 0);

                Boolean isFirst = true;
                // Get all attributes of block , change to relative position and calculate text line height.
                foreach (ObjectId id in br.AttributeCollection)
                {
                    var attRef = tr.GetObject(id, OpenMode.ForWrite) as AttributeReference;
                    Vector2d textCurrentPos = new Vector2d(0,0);
                    if (isFirst)
                    {
                        isFirst = false;
                        // v holds the first attribute's absolute XY and hv its offset from the
                        // insertion point; every other offset is measured from v.
                        v = new Vector2d(attRef.Position.X, attRef.Position.Y);
                        hv = v.Subtract(new Vector2d(br.Position.X, br.Position.Y));
                        textCurrentPos = new Vector2d(0, 0);
                    }
                    else
                    {
                        // Calculate relative position of text
                        textCurrentPos = new Vector2d(attRef.Position.X, attRef.Position.Y).Subtract(v);
                    }
                    list.Add(new Tuple<AttributeReference, double, Vector3d, String>(attRef, attRef.Height, new Vector3d(textCurrentPos.X, textCurrentPos.Y, attRef.Position.Z), attRef.TextString));

                    // The text is cleared while the reference is scaled and put back from the
                    // saved copy once the attribute has been moved.
                    attRef.TextString = "";
                }

               
                // TransformBy on a reference also transforms its attribute references; the loop
                // below then overwrites their heights and positions.
                var scaleMatr = Matrix3d.Scaling(scale, br.Position);
                br.TransformBy(scaleMatr);

                // The first attribute's offset from the insertion point is stretched by the scale
                // so the attribute block follows the scaled geometry. Example: offset (3,4) with
                // scale 2 becomes (6,8).
                hv = hv.MultiplyBy(scale);
                // v becomes the first attribute's new absolute position, which the saved offsets
                // are added to.
                v = hv.Add(new Vector2d(br.Position.X, br.Position.Y));

                foreach (Tuple<AttributeReference, double, Vector3d, String> item in list)
                {
                    item.Item1.UpgradeOpen();
                    item.Item1.Height = item.Item2;
                    var pos = item.Item3;
                    // New position = moved first attribute + saved offset; Z is taken from before
                    // scaling, so attributes never move along Z.
                    var position = v.Add(new Vector2d(pos.X, pos.Y));
                    item.Item1.Position = new Point3d(position.X, position.Y, pos.Z);
                    item.Item1.TextString = item.Item4;
                }
            }
        }


        
        /// <summary>
        /// Scales block reference by given factors and keeps the original height of attribute texts.
        /// </summary>
        public static void ScaleBlockReference(Transaction tr, BlockReference br, double scaleX, double scaleY, double scaleZ = 1)
        {

            // Same snapshot-and-restore scheme as the uniform overload, but it sets per-axis
            // ScaleFactors instead of applying a transform.
            List<Tuple<AttributeReference, double, Vector3d, String>> list = new List<Tuple<AttributeReference, double, Vector3d, String>>();

            Vector2d v = new Vector2d(0, 0);
            Vector2d hv = new Vector2d(0, 0);
            
            Boolean isFirst = true;
            // Get all attributes of block , change to relative position and calculate text line height.
            foreach (ObjectId id in br.AttributeCollection)
            {
                var attRef = tr.GetObject(id, OpenMode.ForWrite) as AttributeReference;
                Vector2d textCurrentPos;
                if (isFirst)
                {
                    isFirst = false;
                    v = new Vector2d(attRef.Position.X, attRef.Position.Y);
                    hv = v.Subtract(new Vector2d(br.Position.X, br.Position.Y));
                    textCurrentPos = new Vector2d(0, 0);
                }
                else
                {
                    // Calculate relative position of text
                    textCurrentPos = new Vector2d(attRef.Position.X, attRef.Position.Y).Subtract(v);
                }
                list.Add(new Tuple<AttributeReference, double, Vector3d, String>(attRef, attRef.Height, new Vector3d(textCurrentPos.X, textCurrentPos.Y, attRef.Position.Z), attRef.TextString));
                attRef.TextString = "";
            }

            // Zero scale factor is replaced with unit scale.
            if (DoubleHelper.AreEqual(scaleX, 0, 1e-6)) scaleX = 1;
            // A factor counts as zero within 1e-6: 5e-7 becomes 1, while 2e-6 is kept.
            if (DoubleHelper.AreEqual(scaleY, 0, 1e-6)) scaleY = 1;
            if (DoubleHelper.AreEqual(scaleZ, 0, 1e-6)) scaleZ = 1;
            // ScaleFactors replaces the previous factors rather than multiplying them, so calling
            // twice with 2 leaves the reference at 2, while the TransformBy overload compounds
            // each call.
            br.ScaleFactors = new Scale3d(scaleX, scaleY, scaleZ);

            // The first attribute's offset is scaled per axis by scaleX and scaleY. Example:
            // offset (0,2) with scaleX 3 and scaleY 2 becomes (0,4).
            hv = new Vector2d(hv.X * scaleX, hv.Y * scaleY);
            // v is the first attribute's new absolute position; the loop below keeps every other
            // attribute at its saved distance from it.
            v = hv.Add(new Vector2d(br.Position.X, br.Position.Y));

            //foreach attribute reference set relative position from earlier calculated text line index, height and text
            foreach (var newTuple in list)
            {
                newTuple.Item1.UpgradeOpen();
                newTuple.Item1.Height = newTuple.Item2;
                var pos = newTuple.Item3;
                var position = v.Add(new Vector2d(pos.X, pos.Y));
                newTuple.Item1.Position = new Point3d(position.X, position.Y, pos.Z);
                newTuple.Item1.TextString = newTuple.Item4;
            }
        }



        /// <summary>
        /// Scales block definition outline and position of attributes by given factors.
        /// </summary>
        [Obsolete("Use new method for scaling (which scales block directly, not manually calculating vertices)")]
        static void ScaleBlockReferenceOLD(Transaction tr, BlockReference br, double scaleX, double scaleY)
        {

            // Instead of scaling the reference, this rebuilds the first entity of the definition
            // as a rectangle centred on the origin; because the definition is shared, every
            // reference of that block changes shape. Attributes are restored the same way as in
            // the overloads above.
            List<Tuple<AttributeReference, double, Vector3d, String>> list = new List<Tuple<AttributeReference, double, Vector3d, String>>();

            Vector2d v = new Vector2d(0, 0);
            Vector2d hv = new Vector2d(0, 0);

            Boolean isFirst = true;
            // Get all attributes of block , change to relative position and calculate text line height.
            foreach (ObjectId id in br.AttributeCollection)
            {
                var attRef = tr.GetObject(id, OpenMode.ForWrite) as AttributeReference;
                Vector2d textCurrentPos;
                if (isFirst)
                {
                    isFirst = false;
                    v = new Vector2d(attRef.Position.X, attRef.Position.Y);
                    hv = v.Subtract(new Vector2d(br.Position.X, br.Position.Y));
                    textCurrentPos = new Vector2d(0, 0);
                }
                else
                {
                    // Calculate relative position of text
                    textCurrentPos = new Vector2d(attRef.Position.X, attRef.Position.Y).Subtract(v);
                }
                list.Add(new Tuple<AttributeReference, double, Vector3d, String>(attRef, attRef.Height, new Vector3d(textCurrentPos.X, textCurrentPos.Y, attRef.Position.Z), attRef.TextString));
                attRef.TextString = "";
            }


            //      Scale block width and height (default block is squared, otherwise with squared attributes it looks ugly).

            // Get block definition to scale from block reference
            foreach (Entity entity in GetBlockDefinitionEntities(tr, br))
            {
                // The first entity is handled as a polyline, and the break below ends the loop
                // after it.
                Polyline poly = entity as Polyline;
                poly.UpgradeOpen();

                Point2d p0 = new Point2d(-0.5, 0.5);
                Point2d p1 = new Point2d(0.5, 0.5);
                Point2d p2 = new Point2d(0.5, -0.5);
                Point2d p3 = new Point2d(-0.5, -0.5);

                // Scaling : width, height
                double width = (p1.X - p0.X);
                // The base square is 1 by 1, so the new corners are ±scaleX/2 and ±scaleY/2:
                // scaleX 3 and scaleY 2 give corners at (±1.5, ±1).
                double height = (p0.Y - p3.Y);

                var new_width = width * scaleX;
                var new_height = height * scaleY;
                var half_new_width = new_width / 2;
                var half_new_height = new_height / 2;

                double newX = 0;
                double newY = 0;

                p0 = new Point2d(newX - half_new_width, newY + half_new_height);
                p1 = new Point2d(newX + half_new_width, newY + half_new_height);
                p2 = new Point2d(newX + half_new_width, newY - half_new_height);
                p3 = new Point2d(newX - half_new_width, newY - half_new_height);

                // Replace all vertices of block with scaled position vertex
                poly.AddVertexAt(0, CADGraphicsConverter.ToCADPoint(p3), 0, 0, 0);
                poly.AddVertexAt(0, CADGraphicsConverter.ToCADPoint(p2), 0, 0, 0);
                poly.AddVertexAt(0, CADGraphicsConverter.ToCADPoint(p1), 0, 0, 0);
                poly.AddVertexAt(0, CADGraphicsConverter.ToCADPoint(p0), 0, 0, 0);
                poly.Reset(true, 4);
                poly.Closed = true;
                break;
            }


            hv = new Vector2d(hv.X * scaleX, hv.Y * scaleY);
            v = hv.Add(new Vector2d(br.Position.X, br.Position.Y));

            isFirst = true;
            //foreach attribute reference set relative position from earlier calculated text line index, height and text
            foreach (var newTuple in list)
            {
                newTuple.Item1.UpgradeOpen();
                newTuple.Item1.Height = newTuple.Item2;
                var pos = newTuple.Item3;
                var position = v.Add(new Vector2d(pos.X, pos.Y));
                newTuple.Item1.Position = new Point3d(position.X, position.Y, pos.Z);
                newTuple.Item1.TextString = newTuple.Item4;
            }
        }
        

        /// <summary>
        /// Returns every object of the reference's definition, in definition order and open for
        /// read; an id that is not an Entity adds a null entry, and an unreadable record gives an
        /// empty list.
        /// </summary>
        public static List<Entity> GetBlockDefinitionEntities(Transaction tr, BlockReference br)
        {
            List<Entity> entityList = new List<Entity>();

            BlockTableRecord btr = tr.GetObject(br.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;

            if (btr != null)
            {
                foreach (ObjectId id in btr)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    entityList.Add(ent);
                }
            }
            return entityList;
        }






        /// <summary>
        /// Gets ids of all references of the block definition with given name.
        /// </summary>
        public static IEnumerable<ObjectId> GetAllBlocksForName(TransactionWrapper data, String blockName)
        {
            // Deferred: nothing runs until enumeration starts, and a missing name yields an empty
            // sequence instead of throwing.
            if (!data.Bt.Has(blockName))
                yield break;
            
            var btr = data.Tr.GetObject(data.Bt[blockName], OpenMode.ForRead) as BlockTableRecord;
            var blocks = btr.GetBlockReferenceIds(true, false);

            foreach (ObjectId id in blocks)
            {
                yield return id;
            }
        }


        /// <summary>
        /// Sets attributes in referenced block invisible (all of them, or only those in given set).
        /// </summary>
        public static void MakeAttributesInvisible(this BlockReference br, Transaction tr, HashSet<string> invisibleAttributes = null)
        {
            var attCollection = br.AttributeCollection;

            foreach (ObjectId o in attCollection)
            {
                var att = tr.GetObject(o, OpenMode.ForWrite) as AttributeReference;

                // With no set every attribute is hidden; with a set, matching tags are hidden and
                // all others are made visible. Example: set {"A"} hides tag A and shows tag B even
                // if B was hidden before.
                att.Invisible = invisibleAttributes == null || invisibleAttributes.Contains(att.Tag);
                // Each attribute goes back to read mode once its flag is set.
                att.DowngradeOpen();
            }
        }
        
        // Scale each attribute from top to bottom with defined scale size relative to previous attribute

        // Assumes block is not scaled, only text on it
        public static void SetAttributesTextSize(this BlockReference br, Transaction tr, double defaultSize, Dictionary<string,double> attributes = null)
        {
            // Step 1: Take rotation snapshot
            var initRotation = br.Rotation;
            // Step 2: Set rotation to 0
            br.Rotation = 0;
            // Step 3: Get distances between attribute positions
            var attCollection = br.AttributeCollection;
            // Gaps are measured between consecutive attributes as their distance minus the lower
            // attribute's height. Each attribute after the first is then placed at the previous
            // one's Y, minus that gap, minus its own new height, which keeps the gaps while
            // heights change. Example: Y 10 and 7 with height 1 give a gap of 2; with new size 2.5
            // the second moves to 10 - 2 - 2.5 = 5.5.
            List<AttributeReference> attList = new List<AttributeReference>();
            List<double> distances = new List<double>();
            foreach (ObjectId oid in attCollection)
            {
                var attRef = tr.GetObject(oid, OpenMode.ForWrite) as AttributeReference;
                if (attList.Count > 0)
                {
                    // This is the full vector length, so a horizontal offset counts too: (0,10) to
                    // (4,7) measures 5, not 3.
                    var distance = attList.Last().Position.GetVectorTo(attRef.Position).Length;

                    var diff = distance - attRef.Height;
                    
                    distances.Add(diff);
                }
                attList.Add(attRef);
            }

            var allAttributes = string.Concat(attList.Select(x => $"({x.Position.X}) \\r\\n").ToArray());

            // setting attributes 
            for (int i = 0; i < attList.Count; i++)
            {
                var att = attList[i];
                double customSize = defaultSize;
                // A size given for the tag replaces defaultSize for that attribute only.
                if (attributes != null && attributes.ContainsKey(att.Tag))
                    customSize = attributes[att.Tag];
                if (i > 0)
                {
                    // The previous attribute has already been moved, so each change carries down
                    // the list; X and Z stay as they were.
                    var baseY = attList[i - 1].Position.Y;
                    var baseDistance = distances[i - 1];
                    var pos = att.Position;
                    
                    att.Position = new Point3d(pos.X, baseY - baseDistance - customSize, pos.Z);
                }
                att.Height = customSize;
                att.DowngradeOpen();
            }

            // Step 4: Restore rotation to init
            br.Rotation = initRotation;
        }


            
        

        /// <summary>
        /// Builds the full list right away, in collection order; duplicate tags give duplicate
        /// pairs, and ids that are not attribute references are skipped.
        /// </summary>
        public static IEnumerable<KeyValuePair<String, String>> ReadAllBlockAttributes(this BlockReference br, Transaction tr)
        {
            var ret = new List<KeyValuePair<String, String>>();
            var attCollection = br.AttributeCollection;

            foreach (ObjectId o in attCollection)
            {
                var att = tr.GetObject(o, OpenMode.ForRead) as AttributeReference;

                if (att == null) continue;
                ret.Add(new KeyValuePair<string, string>(att.Tag, att.TextString));
            }
            return ret;
        }

        /// <summary>
        /// Returns the text of the first attribute whose tag equals key exactly (ordinal,
        /// case-sensitive) and whose text is not empty; an empty match is passed over, so a later
        /// attribute with the same tag can supply the value. Null when nothing matches.
        /// </summary>
        public static String GetAttributeValue(this BlockReference br, Transaction tr, String key)
        {
            var attCollection = br.AttributeCollection;

            foreach (ObjectId o in attCollection)
            {
                var att = tr.GetObject(o, OpenMode.ForRead) as AttributeReference;

                if (att == null) continue;

                var tag = att.Tag;
                var attTextString = att.TextString;

                if(tag == key && !String.IsNullOrEmpty(attTextString))
                {
                    return attTextString;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the matching attribute is upgraded to write. The method returns after the first
        /// match, so with duplicate tags only the first one changes; false means no tag matched.
        /// </summary>
        public static Boolean SetAttributeValue(this BlockReference br, Transaction tr, String attributeName, String attributeValue)
        {
            var attCollection = br.AttributeCollection;

            foreach (ObjectId o in attCollection)
            {
                var att = tr.GetObject(o, OpenMode.ForRead) as AttributeReference;

                if (att == null) continue;

                var tag = att.Tag;

                if (tag == attributeName)
                {
                    att.UpgradeOpen();
                    att.TextString = attributeValue;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Dohvaća sve definicije blokova u bazi podataka dijela crteža.
        /// Ukoliko je baza podataka aktivni dokument, vraćaju se blokovi definicije u aktivnom dijelu crteža.
        /// </summary>
        public static IEnumerable<BlockTableRecord> GetAllBlockDefinitions(Transaction tr, Database db)
        {
            // Only IsLayout is tested, so anonymous and external-reference definitions are
            // included; model and paper space records are left out.
            var ret = new List<BlockTableRecord>();

            var bt = tr.GetObjectRead<BlockTable>(db.BlockTableId);

            foreach (ObjectId btrId in bt)
            {
                var btr = tr.GetObjectRead<BlockTableRecord>(btrId);
                if (btr.IsLayout)
                    continue;
                //references are not block definitions
                ret.Add(btr);
            }
            return ret;
        }


        /// <summary>
        /// Dohvaća sve reference blokova u bazi podataka dijela crteža.
        /// Ukoliko je baza podataka aktivni dokument, vraćaju se svi blokovi u aktivnom dijelu crteža.
        /// </summary>
        public static IEnumerable<BlockReference> GetAllBlockReferences(Transaction tr, Database db)
        {
            // Collects the references of each non-layout definition from GetAllBlockDefinitions,
            // opened for read, into one list.
            var ret = new List<BlockReference>();
            var btrMatches = GetAllBlockDefinitions(tr, db);

            foreach (BlockTableRecord btr in btrMatches)
            {
                var ids = btr.GetBlockReferenceIds(true, false).Cast<ObjectId>();
                foreach (var id in ids)
                {
                    var br = tr.GetObjectRead<BlockReference>(id);
                    ret.Add(br);
                }
            }
            return ret;
        }


        /// <summary>
        /// Scans every id in the record and returns true at the first attribute definition whose
        /// tag equals attribute exactly; ids for which the read gives null are skipped.
        /// </summary>
        public static Boolean DoesAttributeExist(Transaction tr, BlockTableRecord btr, string attribute)
        {
            foreach (ObjectId attId in btr)
            {
                var ad = tr.GetObjectRead<AttributeDefinition>(attId);
                if (ad == null) continue;
                if (ad.Tag == attribute)
                    return true;
            }
            return false;
        }

    }
}
