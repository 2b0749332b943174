/*
 * Imports rows of a parsed ASCII table into the active drawing's model space as points, or as
 * block references with attributes. Both entry points first show the _123ASCII dialog and, if it
 * is confirmed, read the table, its comment mask and the X/Y/Z column indices from the static
 * ASCIIController and MyMaskController that the dialog leaves behind, so ShowDialog must run
 * before anything else. The mask type picks one of three modes: plain points, a single block group
 * for every row, or a group chosen per row from a grouping column. Invoke also draws connecting
 * lines from the controller's LineData first and records which rows sit on a line, so blocks
 * placed there can be rotated along it. Both methods end by regenerating the view and queueing a
 * zoom.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;

using _123ASCII;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using System.Windows.Forms;
using System.Globalization;
using Exception = System.Exception;

using MyBlocks;
using CadPlugin.Common;
using MyLog;


namespace CadPlugin.Commands
{
    class Ascii
    {
        /// <summary>
        /// Reads coordinates by parsing the table cells of each row itself, inside one document
        /// lock, and branches into the three import modes; unlike Invoke it draws no lines.
        /// </summary>
        [Obsolete("Old ascii command")]
        public void Invoke_old(Autodesk.AutoCAD.ApplicationServices.Document document)
        {
            // Layers and linetypes are collected before the dialog opens so it can offer them;
            // ShowDialog returns false when the user cancels, and then nothing is drawn.
            var layers = CADLayerHelper.GetLayers(document);
            var linetypes = CADLineTypeHelper.GetLineTypes(document);
            var blockManager = new MyBlocks.BlockManagerZWCAD();
            if (!_123ASCII.Program.ShowDialog(blockManager, layers, linetypes))
            {
                document.Editor.WriteMessage("Abbruch");
                return;
            }

            var asciiController = _123ASCII.Program.ASCIIController;


            MaskController maskController = _123ASCII.Program.MyMaskController;
            // These are column indices into each row's cell list, not coordinates; every
            // non-comment row must have at least as many cells as the largest of them, or indexing
            // throws.
            int x = maskController.XCoordinate;
            int y = maskController.YCoordinate;
            int z = maskController.ZCoordinate;

            List<Entity> attrs;

            // Collects the value of drawnPoints at each row whose Z cell could not be parsed, as a
            // comma-separated list shown to the user at the end; e.g. if the second drawn point
            // has Z "abc", it holds "1, ".
            StringBuilder heightDefaultListBuilder = new StringBuilder();
            int drawnPoints = 0;

            using (DocumentLock docLock = document.LockDocument())
            {
            // In Points mode every non-comment row becomes a DBPoint in model space, and all of
            // them are created in one transaction.
            if (maskController.Type == _123ASCII.MaskType.Points)
            {
                //start the transaction
                Document dc = document;
                Database db = dc.Database;

                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    using (DocumentLock innerLock = dc.LockDocument())
                    {

                    //open the block table.
                    BlockTable bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    //open the model space record
                    BlockTableRecord btr = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    try
                    {
                        // i starts at -1 and is incremented before the mask check, so it always
                        // equals the row's index in the table even when rows are skipped; the mask
                        // must have an entry for every table row.
                        int i = -1;
                        List<bool> mask = asciiController.GetCommentMask();
                        foreach (List<string> cells in asciiController.GetTable())
                        {
                            i++;
                            if (mask[i])
                                continue;

                            // X and Y use strict invariant parsing: "12.5" parses, but "12,5" or
                            // an empty cell throws FormatException, which the catch below reports.
                            double xValue = double.Parse(cells[x], CultureInfo.InvariantCulture);
                            double yValue = double.Parse(cells[y], CultureInfo.InvariantCulture);
                            double zValue = 0.0;

                            // Z is lenient: with Float and AllowThousands, "1,234.5" becomes
                            // 1234.5, while an empty or non-numeric cell gives false, so Z is set
                            // to 0 and the point is recorded in the default-height list.
                            if (!double.TryParse(cells[z], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out zValue))
                            {
                                zValue = 0.0;
                                heightDefaultListBuilder.Append(drawnPoints.ToString() + ", ");
                            }

                            Point3d point = new Point3d(xValue, yValue, zValue);
                            DBPoint dbp = new DBPoint(point);

                            // The point must be appended to model space and registered with the
                            // transaction, so that Commit persists it along with the rest.
                            btr.AppendEntity(dbp);
                            t.AddNewlyCreatedDBObject(dbp, true);

                            drawnPoints++;
                        }
                    }
                    catch (FormatException ex)
                    {
                        MessageBox.Show("X or Y column contains invalid number format!/n" + ex.StackTrace);
                        throw new Exception();
                    }
                    
                    
                    t.Commit();
                    }
                }

                // The message is shown only after the transaction has been committed and disposed,
                // so the points already exist when the user sees it.
                if (heightDefaultListBuilder.Length > 0)
                    MessageBox.Show("Default height 0 iz assigned to following rows:\r\n" + heightDefaultListBuilder.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            //block or group
            else if (maskController.GroupBlock == _123ASCII.BlockGoup.Block)
            {
                // Block mode applies one group, with its layer, block and attribute settings, to
                // every row.
                _123ASCII.Group group = maskController.SingleGroup;

                //insert, kja ne sluti layer 0 poseben layer
                if (group.Layer == "Layer 0")
                {
                    group.Layer = "0";
                }

                SingleBlockZWCAD singleBlock;
                // A failed lookup, or a block that is not a SingleBlockZWCAD, leaves singleBlock
                // null, and each row then falls back to a plain DBPoint on the group's layer.
                try
                {
                    singleBlock = blockManager.GetSingleBlock(group.BlockName) as SingleBlockZWCAD;
                }
                catch (Exception)
                {
                    singleBlock = null;
                }

                //start the transaction
                Document dc = document;
                Database db = dc.Database;

                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    //open the block table.
                    BlockTable bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    //open the model space record
                    BlockTableRecord mSpaceBlockRecord = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    LayerTable lt = (LayerTable)t.GetObject(db.LayerTableId, OpenMode.ForWrite);

                    BlockTableRecord bReference = null;

                    List<ObjectId> btrAttributeDefinitions = new List<ObjectId>();
                    // The group's layer is created by name inside this transaction if the drawing
                    // lacks it, so assigning the layer to entities below cannot fail on a missing
                    // layer.
                    if (!lt.Has(group.Layer))
                    {
                        //skratka, samo ascii naredu layer
                        LayerTableRecord ltr = new LayerTableRecord();
                        ltr.Name = group.Layer;
                        lt.Add(ltr);
                        t.AddNewlyCreatedDBObject(ltr, true);
                    }

                    if (singleBlock != null)
                    {
                        // When the block definition is not yet in the drawing, its DWG file is
                        // read into a separate database and inserted under BlockName, after which
                        // bt[BlockName] resolves below.
                        if (!bt.Has(singleBlock.BlockName))
                        {
                            Database database = new Database(false, true);
                            database.ReadDwgFile(singleBlock.FullBlockPath, FileOpenMode.OpenForReadAndAllShare, false, "");

                            ObjectId edited = db.Insert(singleBlock.BlockName, database, false);
                        }

                        bReference = t.GetObject(bt[singleBlock.BlockName], OpenMode.ForWrite) as BlockTableRecord;
                        // Only the AttributeDefinition objects of the block definition are kept;
                        // each inserted reference gets one attribute per definition in this list.
                        foreach (ObjectId objectId in bReference)
                        {
                            DBObject dbObject = t.GetObject(objectId, OpenMode.ForRead);
                            if (dbObject as AttributeDefinition != null)
                                btrAttributeDefinitions.Add(objectId);
                        }

                        
                    }


                    // Same row walk as in Points mode: index kept in step with the table, comment
                    // rows skipped, X/Y strict and Z defaulting to 0.
                    int i = -1;
                    var mask = asciiController.GetCommentMask();
                    foreach (List<string> cells in asciiController.GetTable())
                    {
                        i++;
                        if (mask[i])
                            continue;

                        double xValue = double.Parse(cells[x], CultureInfo.InvariantCulture);
                        double yValue = double.Parse(cells[y], CultureInfo.InvariantCulture);
                        double zValue = 0.0;

                        if (!double.TryParse(cells[z], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out zValue))
                        {
                            zValue = 0.0;
                            heightDefaultListBuilder.Append(drawnPoints.ToString() + ", ");
                        }

                        if (singleBlock == null)
                        {
                            Point3d point = new Point3d(xValue, yValue, zValue);
                            DBPoint dbp = new DBPoint(point);

                            mSpaceBlockRecord.AppendEntity(dbp);
                            dbp.Layer = group.Layer;
                            t.AddNewlyCreatedDBObject(dbp, true);
                        }
                        else
                        {
                            Point3d pnt = new Point3d(xValue, yValue, zValue);
                            // The reference is appended and registered before attributes are
                            // attached, because AppendAttribute needs a reference that is already
                            // in the database.
                            BlockReference br = new BlockReference(pnt, bReference.Id);
                            mSpaceBlockRecord.AppendEntity(br);
                            br.Layer = group.Layer;
                            t.AddNewlyCreatedDBObject(br, true);

                            attrs = new List<Entity>(singleBlock.Attributes.Count);

                            //multytext attrs
                            foreach (ObjectId attributedefinition in btrAttributeDefinitions)
                            {
                                AttributeDefinition ad = t.GetObject(attributedefinition, OpenMode.ForWrite) as AttributeDefinition;
                                _123ASCII.MyAttribute myAttr = group.GetAttribute(ad.Tag);
                                // Attribute text is Prefix + value + Sufix, where the value is the
                                // fixed Value or the cell at Column, or empty if the row is
                                // shorter; e.g. cells ["10","20","5","A1"], Column 3, Prefix "H-"
                                // gives "H-A1".
                                string txt = myAttr.Prefix + (myAttr.FixedValue ? myAttr.Value : cells.Count > myAttr.Column ? cells[myAttr.Column] : "") + myAttr.Sufix;

                                AttributeReference ar = new AttributeReference();
                                // The definition is opened for write because its TextString is set
                                // to this row's text before SetAttributeFromBlock, which copies
                                // the definition's text and properties into the new reference
                                // transformed by the reference's BlockTransform.
                                ad.TextString = txt;

                                Matrix3d matrix = br.BlockTransform;
                                ar.SetAttributeFromBlock(ad, matrix);
                                br.AttributeCollection.AppendAttribute(ar);
                                t.AddNewlyCreatedDBObject(ar, true);
                            }

                            // drawnPoints advances only for block references, so in these modes
                            // the numbers in the default-height list count inserted blocks, not
                            // table rows.
                            drawnPoints++;
                        }
                    }

                    t.Commit();

                    if (heightDefaultListBuilder.Length > 0)
                        MessageBox.Show("Default height 0 iz assigned to following rows:\r\n" + heightDefaultListBuilder.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else//group
            {
                //grup block
                int i = -1;
                // Group mode picks the group per row from the grouping column and runs one
                // transaction per row, so a layer or block definition created for an earlier row
                // already exists for later ones.
                List<bool> mask = asciiController.GetCommentMask();
                foreach (List<string> cells in asciiController.GetTable())
                {
                    i++;
                    if (mask[i])
                        continue;

                    _123ASCII.Group group = null;
                    //Group name
                    string groupName = "";
                    // A row too short to contain the grouping column gets the empty group name.
                    if (cells.Count > maskController.SelectedGroupingColumn)
                        groupName = cells[maskController.SelectedGroupingColumn];

                    // The loop does not stop at the first match, so if several groups share a name
                    // the last one is used.
                    foreach (_123ASCII.Group g in maskController.Groups)
                        if (g.GroupName == groupName)
                            group = g;

                    //insert, kja ne sluti layer 0 poseben layer
                    if (group.Layer == "Layer 0")
                    {
                        group.Layer = "0";
                    }

                    SingleBlockZWCAD singleBlock = null;
                    try
                    {
                        singleBlock = blockManager.GetSingleBlock(group.BlockName) as SingleBlockZWCAD;
                    }
                    catch (Exception)
                    {
                        singleBlock = null;
                    }

                    //get the drawing.
                    Document dc = document;
                    Database db = dc.Database;

                    using (Transaction t = db.TransactionManager.StartTransaction())
                    {
                        //open the block table.
                        BlockTable bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForWrite);
                        //open the model space record
                        BlockTableRecord mSpaceBlockRecord = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        LayerTable lt = (LayerTable)t.GetObject(db.LayerTableId, OpenMode.ForWrite);

                        BlockTableRecord bReference = null;

                        List<ObjectId> btrAttributeDefinitions = new List<ObjectId>();
                        if (!lt.Has(group.Layer))
                        {
                            //skratka, samo ascii naredu layer
                            LayerTableRecord ltr = new LayerTableRecord();
                            ltr.Name = group.Layer;
                            lt.Add(ltr);
                            t.AddNewlyCreatedDBObject(ltr, true);
                        }

                        if (singleBlock != null)
                        {
                            if (!bt.Has(singleBlock.BlockName))
                            {
                                Database database = new Database(false, true);
                                database.ReadDwgFile(singleBlock.FullBlockPath, FileOpenMode.OpenForReadAndAllShare, false, "");

                                ObjectId edited = db.Insert(singleBlock.BlockName, database, false);
                            }


                            bReference = t.GetObject(bt[singleBlock.BlockName], OpenMode.ForWrite) as BlockTableRecord;
                            foreach (ObjectId objectId in bReference)
                            {
                                var dbObject = t.GetObject(objectId, OpenMode.ForRead);
                                if (dbObject as AttributeDefinition != null)
                                    btrAttributeDefinitions.Add(objectId);
                            }
                        }

                        // Coordinates are parsed after the block setup but inside the per-row
                        // transaction, so a bad X or Y on one row leaves earlier rows committed.
                        double xValue = double.Parse(cells[x], CultureInfo.InvariantCulture);
                        double yValue = double.Parse(cells[y], CultureInfo.InvariantCulture);
                        double zValue = 0.0;

                        if (!double.TryParse(cells[z], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out zValue))
                        {
                            zValue = 0.0;
                            heightDefaultListBuilder.Append(drawnPoints.ToString() + ", ");
                        }

                        if (singleBlock == null)
                        {
                            Point3d point = new Point3d(xValue, yValue, zValue);
                            DBPoint dbp = new DBPoint(point);

                            mSpaceBlockRecord.AppendEntity(dbp);
                            dbp.Layer = group.Layer;
                            t.AddNewlyCreatedDBObject(dbp, true);
                        }
                        else
                        {
                            Point3d pnt = new Point3d(xValue, yValue, zValue);
                            BlockReference br = new BlockReference(pnt, bReference.Id);
                            mSpaceBlockRecord.AppendEntity(br);
                            br.Layer = group.Layer;
                            t.AddNewlyCreatedDBObject(br, true);

                            attrs = new List<Entity>(singleBlock.Attributes.Count);

                            //multytext attrs
                            foreach (ObjectId attributedefinition in btrAttributeDefinitions)
                            {
                                AttributeDefinition ad = t.GetObject(attributedefinition, OpenMode.ForWrite) as AttributeDefinition;
                                _123ASCII.MyAttribute myAttr = group.GetAttribute(ad.Tag);
                                string txt = myAttr.Prefix + (myAttr.FixedValue ? myAttr.Value : cells.Count > myAttr.Column ? cells[myAttr.Column] : "") + myAttr.Sufix;

                                AttributeReference ar = new AttributeReference();
                                ad.TextString = txt;

                                Matrix3d matrix = br.BlockTransform;
                                ar.SetAttributeFromBlock(ad, matrix);
                                br.AttributeCollection.AppendAttribute(ar);
                                t.AddNewlyCreatedDBObject(ar, true);
                            }

                            drawnPoints++;
                        }

                        // Each row's transaction commits on its own, so rows processed before a
                        // failure stay in the drawing.
                        t.Commit();
                    }
                }

                if (heightDefaultListBuilder.Length > 0)
                    MessageBox.Show("Default height 0 iz assigned to following rows:\r\n" + heightDefaultListBuilder.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

           
            

            // Regen refreshes the display immediately, while SendStringToExecute queues ZOOM and
            // the "_e" answer to its prompt to run after this command returns.
            document.Editor.Regen();
            document.SendStringToExecute("ZOOM ", true, false, false);
            document.SendStringToExecute("_e ", true, false, false);
            }

            //Import done
        }

        /// <summary>
        /// Newer entry point: coordinates come from the controller's LineData, already parsed,
        /// instead of from the cells, and connecting lines are drawn before any points or blocks.
        /// </summary>
        public static void Invoke(Document document)
        {
            var layers = CADLayerHelper.GetLayers(document);
            var linetypes = CADLineTypeHelper.GetLineTypes(document);
            var blockManager = new MyBlocks.BlockManagerZWCAD();

            // Declared outside the mode branches so group mode can pass it by ref to
            // GetSingleBlock on every row, overwriting it each time.
            SingleBlockZWCAD singleBlock = null;
            if (!_123ASCII.Program.ShowDialog(blockManager, layers, linetypes))
            {
                // Messages, the lock and the database all use the active document; the passed
                // document only supplies the layer and linetype lists for the dialog.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Abbruch");
                return;
            }

            var asciiController = _123ASCII.Program.ASCIIController;

            MaskController maskController = _123ASCII.Program.MyMaskController;
            int x = maskController.XCoordinate;
            int y = maskController.YCoordinate;
            int z = maskController.ZCoordinate;

            // Every line drawn below gets this fixed linetype scale.
            var linetypeScale = 1.0;
            int drawnPoints = 0;

            //get the drawing.
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
            Database db = doc.Database;

            var mask = asciiController.GetCommentMask();
            // Both maps are keyed by table row index and filled while lines are drawn:
            // blockInsertionPoints gives the line a block at that row should align with, and
            // directions says which way it faces.
            var blockInsertionPoints = new Dictionary<int, ObjectId>();
            var directions = new Dictionary<int, BlockDirection>();

            // Lines get their own transaction, committed before any points or blocks are made, so
            // their ObjectIds can be opened later in the rotation code.
            using (Transaction tran = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tran.GetObject(db.BlockTableId, OpenMode.ForWrite);
                BlockTableRecord btr = (BlockTableRecord)tran.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                List<ObjectId> objIDCollection = new List<ObjectId>();

                var lineData = asciiController.LineData;
                var maskLine = maskController.LineConnectionSettings;

                Dictionary<string, ObjectId> groupNameLayerIDDictionary = new Dictionary<string, ObjectId>();

                // With line connection on, each group name maps to a layer id: all to the common
                // layer when DrawOnSingleLayer is set, otherwise each to its own group layer.
                // Every line's group name must then be in this map, or the lookup below throws.
                if (maskController.LineConnectionSettings.IsLineConnectionUsed == true)
                {
                    if (maskController.LineConnectionSettings.DrawOnSingleLayer == true)
                    {
                        ObjectId commonLayerId = CADLayerHelper.AddLayerIfDoesntExist(db, maskLine.Layer);

                        foreach (var pGroup in maskController.LineConnectionSettings.GroupsLayers)
                        {
                            groupNameLayerIDDictionary.Add(pGroup.Key, commonLayerId);
                        }
                    }
                    else
                    {
                        foreach (var groupsLayer in maskController.LineConnectionSettings.GroupsLayers)
                        {
                            ObjectId layerId = CADLayerHelper.AddLayerIfDoesntExist(db, groupsLayer.Value);
                            groupNameLayerIDDictionary.Add(groupsLayer.Key, layerId);
                        }
                    }
                }

                // The default line layer is ensured even when connection settings are used; there
                // it is not assigned to any line.
                ObjectId lineLayerID = CADLayerHelper.AddLayerIfDoesntExist(db, maskLine.Layer);
                ObjectId lineLinetypeID = CADLineTypeHelper.GetLineTypeId(db, maskLine.Linetype);

                //draw all lines
                foreach (var grLine in lineData.GetAllLines())
                {
                    // LineData is indexed by table row, so a line's two point indices refer to
                    // rows whose X, Y and Z have already been parsed.
                    var pnt1 = lineData[grLine.Point1Index];
                    var pnt2 = lineData[grLine.Point2Index];

                    Autodesk.AutoCAD.DatabaseServices.Line line =
                        new Autodesk.AutoCAD.DatabaseServices.Line(new Autodesk.AutoCAD.Geometry.Point3d(pnt1.X, pnt1.Y, pnt1.Z),
                        new Autodesk.AutoCAD.Geometry.Point3d(pnt2.X, pnt2.Y, pnt2.Z));

                    if (maskController.LineConnectionSettings.IsLineConnectionUsed == false)
                    {
                        line.LayerId = lineLayerID;
                    }
                    else
                    {
                        line.LayerId = groupNameLayerIDDictionary[grLine.GroupName];
                    }

                    line.LinetypeId = lineLinetypeID;
                    line.LinetypeScale = linetypeScale;

                    btr.AppendEntity(line);
                    tran.AddNewlyCreatedDBObject(line, true);

                    // A BlockInsertionPointIndex of -1 means the line carries no block;
                    // Dictionary.Add throws if two lines name the same row.
                    if (grLine.BlockInsertionPointIndex > -1)
                    {
                        blockInsertionPoints.Add(grLine.BlockInsertionPointIndex, line.ObjectId);
                        directions.Add(grLine.BlockInsertionPointIndex, grLine.Direction);
                    }
                }

                tran.Commit();
                doc.Editor.WriteMessage("Linien wurden erstellt: " + lineData.GetAllLines().Count);
            }

            // In Points mode, rows that are endpoints of a line are skipped, so only unconnected
            // rows become DBPoints.
            if (maskController.Type == _123ASCII.MaskType.Points)
            {
                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    BlockTableRecord btr = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    int i = -1;
                    foreach (List<string> cells in asciiController.GetTable())
                    {
                        i++;
                        if (mask[i])
                            continue;
                        else if (asciiController.LineData.IsPointUsedInLine(i))
                            continue;

                        var pnt = asciiController.LineData[i];

                        // The new point is created against model space, and its position is then
                        // set from the parsed coordinates.
                        DBPoint dbp = t.CreateEntity<DBPoint>(btr);
                        dbp.Position = new Point3d(pnt.X, pnt.Y, pnt.Z);

                        drawnPoints++;
                    }

                    t.Commit();
                }
            }
            else if (maskController.GroupBlock == _123ASCII.BlockGoup.Block)
            {
                _123ASCII.Group group = maskController.SingleGroup;

                if (group.Layer == "Layer 0")
                {
                    group.Layer = "0";
                }

                try
                {
                    singleBlock = blockManager.GetSingleBlock(group.BlockName) as SingleBlockZWCAD;
                }
                catch (Exception)
                {
                    singleBlock = null;
                }

                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    BlockTableRecord btr = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    BlockTableRecord bReference = null;
                    List<ObjectId> btrAttributeDefinitions = new List<ObjectId>();

                    // The layer is ensured before the block is loaded, so entities created below
                    // can take its name.
                    CADLayerHelper.AddLayerIfDoesntExist(db, group.Layer);

                    // With a block found, LoadBlockAttributes fills bReference and the list of
                    // attribute definition ids through the ref and list arguments; without one,
                    // both stay empty and rows become points.
                    if (singleBlock != null)
                        CADBlockHelper.LoadBlockAttributes(bt, ref bReference, singleBlock.BlockName, singleBlock.FullBlockPath, db, btrAttributeDefinitions, t);

                    int i = -1;
                    foreach (List<string> cells in asciiController.GetTable())
                    {
                        i++;
                        if (mask[i])
                            continue;

                        var pnt = asciiController.LineData[i];
                        Point3d point = new Point3d(pnt.X, pnt.Y, pnt.Z);

                        if (singleBlock == null)
                        {
                            DBPoint dbp = t.CreateEntity<DBPoint>(btr);
                            dbp.Position = point;

                            dbp.Layer = group.Layer;
                        }
                        else
                        {
                            BlockReference br = CADBlockHelper.CreateBlockReferenceASCII(point, btr, bReference, btrAttributeDefinitions, group, t, cells);


                            // Only rows recorded as a line's insertion point are rotated; all
                            // other blocks keep the orientation they were inserted with.
                            if (blockInsertionPoints.ContainsKey(i))
                            {
                                // Line.Angle is the line's direction in the XY plane from the X
                                // axis; e.g. a line from (0,0) to (0,5) gives π/2, and Backward
                                // adds π to give 3π/2, turning the block to face the other way.
                                double angle = ((Autodesk.AutoCAD.DatabaseServices.Line)t.GetObject(blockInsertionPoints[i], OpenMode.ForRead)).Angle;
                                Matrix3d matrix = br.BlockTransform;

                                if (directions[i] == BlockDirection.Backward)
                                    angle += Math.PI;

                                // Rotating about the Z axis through the insertion point turns the
                                // block in place without moving its position.
                                Matrix3d rotation = Matrix3d.Rotation(angle, new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, 1), point);
                                br.TransformBy(rotation);
                            }

                            drawnPoints++;
                        }
                    }

                    t.Commit();
                }
            }
            else//Group
            {
                // Group mode: one transaction per row, with the group, its layer and its block
                // resolved again for each row from the grouping column.
                int i = -1;
                foreach (List<string> cells in asciiController.GetTable())
                {
                    i++;
                    if (mask[i])
                        continue;

                    _123ASCII.Group group = null;
                    //Group name
                    string groupName = "";
                    if (cells.Count > maskController.SelectedGroupingColumn)
                        groupName = cells[maskController.SelectedGroupingColumn];

                    // The lookup inside GetGroup is not shown; the code below reads group.Layer,
                    // so it relies on a group being returned for every name that occurs.
                    group = maskController.GetGroup(groupName);

                    //insert, kja ne sluti layer 0 poseben layer
                    if (group.Layer == "Layer 0")
                    {
                        group.Layer = "0";
                    }

                    // Unlike block mode, a failed lookup here is logged and rethrown, which ends
                    // the import; rows committed earlier stay in the drawing.
                    GetSingleBlock(blockManager, group.BlockName, ref singleBlock);

                    using (Transaction t = db.TransactionManager.StartTransaction())
                    {

                        BlockTable bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForWrite);
                        //open the model space record
                        BlockTableRecord mSpaceBlockRecord = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        BlockTableRecord bReference = null;

                        List<ObjectId> btrAttributeDefinitions = new List<ObjectId>();

                        CADLayerHelper.AddLayerIfDoesntExist(db, group.Layer);

                        if (singleBlock != null)
                            CADBlockHelper.LoadBlockAttributes(bt, ref bReference, singleBlock.BlockName, singleBlock.FullBlockPath, db, btrAttributeDefinitions, t);

                        var pnt = asciiController.LineData[i];
                        Point3d point = new Point3d(pnt.X, pnt.Y, pnt.Z);

                        if (singleBlock == null)
                        {
                            DBPoint dbp = t.CreateEntity<DBPoint>(mSpaceBlockRecord);
                            dbp.Position = point;
                            dbp.Layer = group.Layer;
                        }
                        else
                        {
                            BlockReference br = CADBlockHelper.CreateBlockReferenceASCII(point, mSpaceBlockRecord, bReference, btrAttributeDefinitions, group, t, cells);

                            // Same rotation rule as block mode: align with the recorded line,
                            // turned by π when the direction is Backward.
                            if (blockInsertionPoints.ContainsKey(i))
                            {
                                double angle = ((Autodesk.AutoCAD.DatabaseServices.Line)(t.GetObject(blockInsertionPoints[i], OpenMode.ForRead))).Angle;
                                Matrix3d matrix = br.BlockTransform;

                                if (directions[i] == BlockDirection.Backward)
                                    angle += Math.PI;

                                Matrix3d rotation = Matrix3d.Rotation(angle, new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, 1), point);
                                br.TransformBy(rotation);
                            }

                            drawnPoints++;
                        }

                        t.Commit();
                    }
                }
            }

            // Runs once after all modes and is still inside the document lock.
            doc.Editor.Regen();
            doc.SendStringToExecute("ZOOM ", true, false, false);
            doc.SendStringToExecute("_e ", true, false, false);
            }
        }

        /// <summary>
        /// Looks up a block by name as a SingleBlockBCAD; a block of another type yields null, and
        /// a throwing lookup is logged with the block name and rethrown.
        /// </summary>
        private static void GetSingleBlock(BlockManager manager, string name, ref SingleBlockBCAD obj)
        {
            try
            {
                obj = manager.GetSingleBlock(name) as SingleBlockBCAD;
            }
            catch (Exception ex)
            {
                MyTraceSource.Current.Error("Get single block error <" + name + ">: " + ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same as the BCAD variant for SingleBlockZWCAD; Invoke's group mode calls this overload
        /// because its singleBlock variable has this type.
        /// </summary>
        private static void GetSingleBlock(BlockManager manager, string name, ref SingleBlockZWCAD obj)
        {
            try
            {
                obj = manager.GetSingleBlock(name) as SingleBlockZWCAD;
            }
            catch (Exception ex)
            {
                MyTraceSource.Current.Error("Get single block error <" + name + ">: " + ex);
                throw ex;
            }
        }
    }
}
