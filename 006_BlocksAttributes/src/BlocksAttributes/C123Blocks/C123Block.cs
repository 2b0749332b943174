/*
 * Keeps a drawing-side record for annotated block references and builds a frame polyline, a leader
 * polyline and a hatch around each reference's attributes. Each registered reference has its own
 * dictionary under a named-object-dictionary entry, keyed by its handle in decimal. That
 * dictionary holds Xrecords for the position, the attribute tags and handles, the padding, and the
 * handles of the generated entities. Create registers a reference and then calls Load, whose
 * instance measures the attribute extents; the instance's Create, Delete and Refresh methods hand
 * off to the box, leader and hatch wrappers that share that entry. Every call works inside the
 * caller's TransactionData, and a reference that fails to open has its stored entities erased and
 * its entry removed.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace BlocksAttributes.C123Blocks
{
    /// <summary>
    /// Instances come only from Load, which first checks that the reference is registered; the
    /// static members handle registration, cleanup and geometry.
    /// </summary>
    public class C123Block
    {
        #region Extents
        /// <summary>
        /// Axis-aligned bounds of the attributes, measured in a frame where the first attribute is
        /// unrotated; RotationRad and RotationPoint turn those bounds back into drawing
        /// coordinates.
        /// </summary>
        public struct Extents
        {
            internal double RightX, TopY, LeftX, BottomY, RotationRad;
            internal Point3d RotationPoint;
        };
        #endregion

        #region constants
        /// <summary>
        /// Key of the named-object-dictionary entry that holds one sub-dictionary per registered
        /// block reference.
        /// </summary>
        public static string WELBEBEX_NOD_Blocks = "WELBEBEX_BLOCKS";

        /// <summary>
        /// Keys inside a block's entry whose Xrecords hold, as their first value, the handle of the
        /// generated frame, leader or hatch.
        /// </summary>
        public static string WELBEBEXBlock_Box = "box";
        public static string WELBEBEXBlock_Leader = "leader";
        public static string WELBEBEXBlock_Hatch = "hatch";

        /// <summary>
        /// Key in an element's extension dictionary whose Xrecord points back to the owning block
        /// reference by handle.
        /// </summary>
        public static string C123ExtensionBlock = "C123Block";

        /// <summary> Vertex indexes of an underline leader: insertion point, then the underline's two ends. </summary>
        public enum WELBEBEX_NOD_LeaderCorners
        {
            Center = 0,
            Corner1 = 1,
            Corner2 = 2
        }
        #endregion

        #region private properties
        /// <summary>
        /// Filled lazily on first access to BlockTypes and BlockTypesNames and then reused.
        /// </summary>
        private static List<Type> _blockTypes;
        private static List<string> _blockTypesNames;

        private C123BoundingBox _box;
        private C123LeaderLine _leaderLine;
        private C123BoundingBoxHatch _hatch;
        /// <summary>
        /// Four corners of the padded attribute box, ordered top-left, top-right, bottom-right,
        /// bottom-left before rotation; refilled by the constructor and by Refresh.
        /// </summary>
        public Point2d[] _attributeBoundary;

        /// <summary>
        /// Multiplier of the first measured text height, not a percentage: 0.5 pads each side by
        /// half a text height. Replaced by the stored padding Xrecord when one exists.
        /// </summary>
        private double paddingPercent = 0.5;
        #endregion

        #region public properties
        /// <summary>
        /// Compares exact runtime types, so a subclass of a listed type returns false.
        /// </summary>
        public static bool IsObjectsTypeUsed(DBObject e)
        {
            foreach (var type in BlockTypes)
            {
                if (e.GetType().Equals(type))
                    return true;
            }
            return false;
        }
        public static IEnumerable<Type> BlockTypes
        {
            get
            {
                if (_blockTypes == null)
                {
                    _blockTypes = new List<Type>();
                    _blockTypes.Add(typeof(BlockReference));
                    _blockTypes.Add(typeof(Polyline));
                    _blockTypes.Add(typeof(Hatch));
                }

                return _blockTypes;
            }
        }

        /// <summary>
        /// Object types, that could be restore if "C123Block" extension found, but object does not exist. 
        /// </summary>
        public static IEnumerable<string> BlockTypesNames
        {
            get
            {
                if (_blockTypesNames == null)
                {
                    // DXF names of the same three types as BlockTypes, in the same order.
                    _blockTypesNames = new List<string>();
                    _blockTypesNames.Add("INSERT");
                    _blockTypesNames.Add("LWPOLYLINE");
                    _blockTypesNames.Add("HATCH");
                }
                return _blockTypesNames;
            }
        }


        /// <summary>
        /// Refreshes every registered reference, advancing the progress bar once per handle; the
        /// finally block ends the operation even when a refresh throws.
        /// </summary>
        public static void RefreshAllBlocks(TransactionData data)
        {
            try
            {

                var blocksIds = C123NodManager.GetAllBlockReferencesHandles(data);
                int count = blocksIds.Count();
                CadProgressBar.StartLongOperation(count);
                foreach (var id in blocksIds)
                {
                    {
                        // Stored keys are decimal handle values, so each is turned back into a
                        // Handle to find the object in this database.
                        var oId = data.Database.GetObjectId(false, new Handle(id), 0);
                        BlockReference br = null;
                        try
                        {
                            br = data.Transaction.GetObject(oId, OpenMode.ForWrite) as BlockReference;
                        }
                        catch (Exception e)
                        {
                            Debug.WriteLine(e.Message + " occured while trying to get BlockReference with handle: " + id);
                            // The handle no longer opens, so its generated entities are erased and
                            // its entry dropped; the loop moves on without a progress step.
                            delete123BlockElements(data, id);
                            continue;
                        }

                        // Load returns null when the block is no longer registered. Refresh is
                        // then skipped for that handle.
                        var brirolix = Load(data, oId);
                        brirolix?.Refresh();
                        CadProgressBar.PerformStep();
                    }
                }
            }
            finally
            {
                CadProgressBar.EndLongOperation();
            }
        }

        /// <summary>
        /// Registers the reference if needed, then makes the generated elements match the
        /// selection: hatch, box and leader are each created when selected and deleted otherwise,
        /// and attributes move only when SetPosition is true.
        /// </summary>
        internal static C123Block Create(TransactionData data, BlockReference br, BlocksAttributes.BlockElementsForm.SelectedBlockElements selected)
        {
            if (!DoesBlockExist(data, br))
            {

                // First registration stores the insertion point, every attribute's tag and handle,
                // and the padding, each in its own Xrecord under the entry.
                var id = br.Handle.Value.ToString();
                var blockEntry = C123NodManager.GetBlockEntry(data, id);

                // Add positions
                var xPosition = new Xrecord();
                var buffer = new ResultBuffer();
                // The insertion point is stored under the UcsOrg group code, which carries a 3D
                // point.
                buffer.Add(new TypedValue((int)DxfCode.UcsOrg, br.Position));
                xPosition.Data = buffer;
                blockEntry.SetAt("position", xPosition);
                data.Transaction.AddNewlyCreatedDBObject(xPosition, true);


                // Add attributes missing from definitions
                var xAttrib = new Xrecord();

                buffer = new ResultBuffer();
                // Tags and handles alternate: attributes NAME and NUMBER give the buffer NAME,
                // handle, NUMBER, handle.
                foreach (ObjectId aid in br.AttributeCollection)
                {
                    var attr = data.Transaction.GetObject(aid, OpenMode.ForWrite) as AttributeReference;
                    buffer.Add(new TypedValue((int)DxfCode.Text, attr.Tag));
                    buffer.Add(new TypedValue((int)DxfCode.Handle, attr.Handle));
                }
                xAttrib.Data = buffer;

                blockEntry.SetAt("attributes", xAttrib);
                data.Transaction.AddNewlyCreatedDBObject(xAttrib, true);

                // Add padding
                var xPadding = new Xrecord();
                buffer = new ResultBuffer();
                buffer.Add(new TypedValue((int)DxfCode.Real, selected.Padding));
                xPadding.Data = buffer;
                blockEntry.SetAt("padding", xPadding);
                data.Transaction.AddNewlyCreatedDBObject(xPadding, true);

            }
            else // existed, inserting and deleting objects to given block entry.
            {
                // Already registered: only the padding is rewritten, creating its Xrecord if the
                // entry lacks one; the position and attribute records are kept.
                var id = br.Handle.Value.ToString();
                var blockEntry = C123NodManager.GetBlockEntry(data, id);
                Xrecord xp = null;
                if (blockEntry.Contains("padding"))
                    xp = data.Transaction.GetObject(blockEntry.GetAt("padding"), OpenMode.ForWrite) as Xrecord;
                else
                {
                    xp = new Xrecord();
                    blockEntry.SetAt("padding", xp);
                    data.Transaction.AddNewlyCreatedDBObject(xp, true);
                }

                var buffer = new ResultBuffer();
                buffer.Add(new TypedValue((int)DxfCode.Real, selected.Padding));
                // Assigning a new buffer replaces the previous padding value rather than appending
                // to it.
                xp.Data = buffer;
            }

            // Load builds a fresh instance, so its boundary is computed with the padding just
            // written.
            var block = Load(data, br.ObjectId);
            // Insert needed elements
            if (selected.Hatch)
                block.CreateHatch();
            else
                block.DeleteHatch();

            // DeleteBoundingBox also refreshes the leader, so the leader reflects the frame's
            // removal before the leader step runs.
            if (selected.Box)
                block.CreateBoundingBox();
            else
                block.DeleteBoundingBox();

            if (selected.Leader)
                block.CreateLeaderLine();
            else
                block.DeleteLeaderLine();

            // The boundary held by the instance was measured before this move; Refresh recomputes
            // it.
            if(selected.SetPosition == true)
                setAttributesStartPosition(data, br, new Vector3d(selected.OffsetX, selected.OffsetY, 0));

            return block;
        }

        /// <summary>
        /// Unrotates the reference about its insertion point, leaving it at zero rotation, then
        /// shifts all attributes by one shared vector so the first lands two text heights right of
        /// and above the insertion point, plus the offset.
        /// </summary>
        private static void setAttributesStartPosition(TransactionData data, BlockReference br, Vector3d offset)
        {

            Vector3d g = new Vector3d();
            Matrix3d m = Matrix3d.Rotation( -br.Rotation, Vector3d.ZAxis, br.Position);
            if (!br.IsWriteEnabled)
                br.UpgradeOpen();
            br.TransformBy(m);

            // Negative marks that the shift vector is not yet computed; it comes from the first
            // attribute only. Example: insertion (100,50) and a first attribute at (90,40) with
            // height 2.5 give target (105,55) and shift (15,15); with offset (1,0) it ends at
            // (106,55), and every other attribute moves by the same (16,15).
            double horizontalMove = -1;
            foreach (ObjectId alId in br.AttributeCollection)
            {
                AttributeReference al = (AttributeReference)data.Transaction.GetObject(alId, OpenMode.ForWrite);

                if (horizontalMove<0)
                {
                    horizontalMove = 2 * al.Height;
                    g = br.Position.Add(new Vector3d(horizontalMove, horizontalMove,0)).Subtract(al.Position.GetAsVector()).GetAsVector();
                }
                al.Position = ((al.Position.Add(g)).Add(offset));
            }
        }

        /// <summary>
        /// Returns null when the object cannot be opened as a block reference, after removing its
        /// stored entities and entry, or when it is not registered. Erased references still open
        /// because openErased is true.
        /// </summary>
        public static C123Block Load(TransactionData data, ObjectId br)
        {
            BlockReference blockRef;

            try { blockRef = (BlockReference)data.Transaction.GetObject(br, OpenMode.ForRead, true);}
            catch(Exception e){
                Debug.WriteLine("Expected. <" + e.Message + "> when loading object!");
                delete123BlockElements(data, br.Handle.Value); 
                return null;
            }

            if (!DoesBlockExist(data, blockRef))
                return null;
            return new C123Block(data, blockRef);
        }
        #endregion

        /// <summary>
        /// Erases the generated frame, leader and hatch of a registered reference and removes its
        /// entry; an unopenable reference goes through the handle-based cleanup instead, and an
        /// unregistered one is left alone.
        /// </summary>
        public static void Delete(TransactionData data, ObjectId br)
        {
            if (br == ObjectId.Null) return; //No need to delete

            BlockReference blockRef;

            try{ blockRef = (BlockReference)data.Transaction.GetObject(br, OpenMode.ForRead, true);
            }catch(Exception e) {
                Debug.WriteLine("Expected Excetption. Object to be deleted is not found or is not BlockReference! Message:\n" + e.Message);
                delete123BlockElements(data, br.Handle.Value);
                return;
            }

            if (!DoesBlockExist(data, blockRef))
                return;

            var brirolix = Load(data, br);

            brirolix.DeleteElements();

            // Removal needs write access, so the dictionary is upgraded just for it and downgraded
            // afterward.
            data.NOD_123Blocks.UpgradeOpen();
            // The entry key is the decimal handle string held in blockName.
            data.NOD_123Blocks.Remove(brirolix.blockName);
            data.NOD_123Blocks.DowngradeOpen();
        }

        /// <summary>
        /// Cleanup that needs only the handle: for each box, leader and hatch key present in the
        /// entry, erases the entity whose handle is that Xrecord's first value, then deletes the
        /// entry itself.
        /// </summary>
        private static void delete123BlockElements(TransactionData data, long blockReferenceHandle)
        {
            //Remove all ojects from the list!

            string id = blockReferenceHandle.ToString();
            var block = C123NodManager.GetBlockEntry(data, id);
            if (!block.IsWriteEnabled)
                block.UpgradeOpen();

            Action<string, string> deleteObject = new Action<string, string>((b, objName)=> {
                if (block.Contains(b))
                {
                    var boxId = block.GetAt(b);
                    var dbObj = data.Transaction.GetObject(boxId, OpenMode.ForWrite);
                    var xRecord = dbObj as Xrecord;
                    // The first TypedValue must hold a Handle; only the lookup and erase are
                    // guarded, so a failure there is logged and the remaining elements are still
                    // tried.
                    var value = ((Handle)xRecord.Data.AsArray()[0].Value).Value;
                    try
                    {
                        data.Transaction.GetObject(data.Database.GetObjectId(false, new Handle(value), 0), OpenMode.ForWrite).Erase();
                    }catch(Exception e)
                    {
                        Debug.WriteLine($"{e.Message} happened when trying to erase {objName}!");
                    }
                }
            });

            deleteObject(C123Block.WELBEBEXBlock_Box, "box");

            deleteObject(C123Block.WELBEBEXBlock_Leader, "leader");

            deleteObject(C123Block.WELBEBEXBlock_Hatch, "hatch");
            

            // Runs after the three erasures, since they read their handles from this entry.
            C123NodManager.DeleteBlockEntry(data, id);

        }

        /// <summary>
        /// Maps a block reference or one of its generated elements to the registered block
        /// reference, or to null. A reference counts only if its own handle is in the entry; other
        /// objects are followed through the C123Block Xrecord in their extension dictionary.
        /// </summary>
        public static BlockReference GetBlockReferenceForObject(TransactionData data, DBObject obj, bool includeErased = false)
        {
            if (!data.NOD.Contains(WELBEBEX_NOD_Blocks)) return null;

            BlockReference c123Block = obj as BlockReference;

            if (obj is BlockReference)
            {
                var b123 = (DBDictionary)data.Transaction.GetObject(data.NOD.GetAt(WELBEBEX_NOD_Blocks), OpenMode.ForRead);
                string hString = obj.Handle.Value.ToString();
                if (b123.Contains(hString))
                    return obj as BlockReference;
                else
                    return null;
            }

            ObjectId extensionDictionaryId = obj.ExtensionDictionary;
            if (extensionDictionaryId == ObjectId.Null) return null;


            DBDictionary extensionDictionary = (DBDictionary)data.Transaction.GetObject(extensionDictionaryId, OpenMode.ForRead);


            if (!extensionDictionary.Contains(C123ExtensionBlock)) return null;

            // object must be refernced from list

            ObjectId extentionBlockId = extensionDictionary.GetAt(C123ExtensionBlock);
            if (extentionBlockId == ObjectId.Null) return null;

            Xrecord extentionBlock = (Xrecord)data.Transaction.GetObject(extentionBlockId, OpenMode.ForRead);
            Handle handle = (Handle)extentionBlock.Data.AsArray()[0].Value;

            ObjectId blockReferenceId = data.Database.GetObjectId(false, handle, 0);
            if (blockReferenceId == ObjectId.Null) return null;
            BlockReference blockReference = data.Transaction.GetObject(blockReferenceId, OpenMode.ForRead, true) as BlockReference;

            // Null when the handle resolves to something that is not a block reference, or when
            // the reference is erased.
            if (blockReference?.IsErased??true)
                blockReference = null;

            //Check if blockRef corresponds to aan item in BRIROLIX
            if (blockReference != null)
            {
                var b123 = (DBDictionary)data.Transaction.GetObject(data.NOD.GetAt(WELBEBEX_NOD_Blocks), OpenMode.ForRead);
                var stringHandle = blockReference.Handle.Value.ToString();
                // The back-link points at a reference that is no longer registered, so it is
                // removed from the element's extension dictionary and null is returned.
                if (!b123.Contains(stringHandle))
                {
                    extensionDictionary.UpgradeOpen();
                    extensionDictionary.Remove(C123ExtensionBlock);
                    extensionDictionary.DowngradeOpen();
                    blockReference = null;
                }

            }

            return blockReference;
        }

        /// <summary>
        /// Checks the top-level key first, then the decimal handle string: a handle of hex 2A is
        /// looked up as "42", the same form Create and the constructor use.
        /// </summary>
        public static bool DoesBlockExist(TransactionData data, BlockReference br)
        {
            if (!data.NOD.Contains(WELBEBEX_NOD_Blocks)) return false;

            string id = br.Handle.Value.ToString();
            if (data.NOD_123Blocks.Contains(id))
                return true;
            return false;
        }

        /// <summary>
        /// Writes into the first four slots of pts, so the caller supplies an array of at least
        /// four points; always returns true.
        /// </summary>
        public static bool CalculateBoundingBoxVertices(Transaction tr, BlockReference br, ref Point2d[] pts, double padding = 0.5)
        {
            Extents ext = FindBlockReferenceAttributesExtents(br, tr, padding);

            // clockwise starting from top (to match old behavior)
            pts[0] = new Point2d(ext.LeftX, ext.TopY);
            pts[1] = new Point2d(ext.RightX, ext.TopY);
            pts[2] = new Point2d(ext.RightX, ext.BottomY);
            pts[3] = new Point2d(ext.LeftX, ext.BottomY);

            // Corners are computed unrotated and rotated back by the first attribute's rotation
            // about its position; rotations that IsZero treats as zero at Precision.Decimal3 skip
            // this.
            if (!ext.RotationRad.IsZero(Precision.Decimal3))
            {
                Point3d cpt = ext.RotationPoint;

                Matrix3d m1 = Matrix3d.Rotation(ext.RotationRad, Vector3d.ZAxis, cpt);

                // A temporary polyline, never added to the database, applies the rotation matrix
                // to all four corners and is disposed afterward.
                var tempPoly = new Polyline();

                tempPoly.AddVertexAt(0, pts[0], 0, 0, 0);
                tempPoly.AddVertexAt(1, pts[1], 0, 0, 0);
                tempPoly.AddVertexAt(2, pts[2], 0, 0, 0);
                tempPoly.AddVertexAt(3, pts[3], 0, 0, 0);
                tempPoly.TransformBy(m1);

                pts[0] = tempPoly.GetPoint2dAt(0);
                pts[1] = tempPoly.GetPoint2dAt(1);
                pts[2] = tempPoly.GetPoint2dAt(2);
                pts[3] = tempPoly.GetPoint2dAt(3);

                tempPoly.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Measures the padded attribute box by rotating all attributes into the first attribute's
        /// unrotated frame, taking their geometric extents, and rotating them back; attributes are
        /// opened for write and downgraded at the end.
        /// </summary>
        public static Extents FindBlockReferenceAttributesExtents(BlockReference br, Transaction tr, double padding = 0.5)
        {

            double xminPoint, yMinPoint, xMaxPoint, yMaxPoint, rotation, textHeight = 0.0;
            xminPoint = yMinPoint = xMaxPoint = yMaxPoint = rotation = 0;
            // Negative means no text height has been measured yet; the first measured attribute's
            // height then sets the padding unit.
            textHeight = -0.1; //Just to init, in case nothing is found 

            bool rotationFound = false; // We need to find first value of the text rotation.

            List<AttributeReference> attrs = new List<AttributeReference>();

            Point3d rotationPoint = br.Position;
            Matrix3d m = Matrix3d.Identity;

            foreach (ObjectId id in br.AttributeCollection)
            {
                // Erased attribute ids are skipped and never transformed.
                if (id.IsErased)
                    continue;
                AttributeReference ar = tr.GetObject(id, OpenMode.ForWrite) as AttributeReference;

                // The first collected attribute fixes the rotation and the pivot, and the same
                // matrix is applied to every attribute, so that attribute stays put while the
                // others turn with it.
                if (!attrs.Any())
                {
                    rotation = ar.Rotation;
                    rotationPoint = ar.Position;
                    m = Matrix3d.Rotation(-rotation, Vector3d.ZAxis, rotationPoint); ;
                }

                attrs.Add(ar);

                ar.TransformBy(m);
            }

            foreach (var a in attrs)
            {
                Extents3d gext;

                //In some cases gettint extends will throw an error
                //Described at: https://forums.autodesk.com/t5/net/getgeometricextents-give-severe-error/td-p/5959974
                // so accoring with that suggestion out try - catch and check for nulls

                try
                {
                    // Hidden, empty or unbounded attributes add nothing to the box, and an error
                    // while reading extents also skips the attribute.
                    if (!a.Visible || String.IsNullOrEmpty(a.TextString))
                    {
                        continue;
                    }

                    if (a.Bounds == null)
                    {
                        continue;
                    }

                    gext = a.GeometricExtents;

                    if (textHeight < 0) textHeight = a.Height;
                }
                catch
                {
                    Debug.WriteLine("Expected. Geometric extens null. ");
                    continue;
                }

                if (!a.Visible)
                {
                }
                else if (!rotationFound)
                {
                    // The first measured attribute seeds the bounds; rotationFound only records
                    // that seeding has happened.
                    xminPoint = gext.MinPoint.X;
                    xMaxPoint = gext.MaxPoint.X;

                    yMaxPoint = gext.MaxPoint.Y;
                    yMinPoint = gext.MinPoint.Y;
                    rotationFound = true;
                    continue; // just in case we here again
                }
                else
                {
                    if (gext.MaxPoint.X > xMaxPoint)
                        xMaxPoint = gext.MaxPoint.X;

                    if (gext.MinPoint.X < xminPoint)
                        xminPoint = gext.MinPoint.X;

                    if (gext.MaxPoint.Y > yMaxPoint)
                        yMaxPoint = gext.MaxPoint.Y;

                    if (gext.MinPoint.Y < yMinPoint)
                        yMinPoint = gext.MinPoint.Y;
                }
            }

            // No attribute could be measured, so a 0.02-unit square centered on the insertion
            // point is used instead.
            if (!rotationFound)
            {
                var p3dL = br.Position;
                double d = 0.01;
                yMaxPoint = (p3dL).Y + d;
                yMinPoint = (p3dL).Y - d;
                xMaxPoint = (p3dL).X + d;
                xminPoint = (p3dL).X - d;
            }

            // The inverse returns each attribute to its drawing position; this runs even when
            // nothing was measured, since every collected attribute was transformed.
            Matrix3d m2 = m.Inverse();
            // return rotated back
            foreach (var a in attrs)
            {
                a.TransformBy(m2);
                a.DowngradeOpen();
            }

            // Example: text height 2.5 and padding 0.5 give 1.25, so bounds from (10,20) to
            // (40,25) widen to (8.75,18.75) to (41.25,26.25).
            double fixH = padding * textHeight;


            //Add bounding box padding around the content horizontally and vertically
            yMaxPoint += fixH;
            yMinPoint -= fixH;
            xMaxPoint += fixH;
            xminPoint -= fixH;

            // Bounds are still in the unrotated frame; callers rotate them back with RotationRad
            // about RotationPoint.
            return new Extents {
                TopY = yMaxPoint,
                BottomY = yMinPoint,
                LeftX = xminPoint,
                RightX = xMaxPoint,
                RotationRad = rotation,
                RotationPoint = rotationPoint
            };

        }

        /// <summary>
        /// Keeps the first attribute where it is and places each later one at the offset its
        /// definition has from the first definition. Example: definitions at (0,0) and (0,-3), with
        /// the first attribute at (50,20), put the second at (50,17).
        /// </summary>
        public static void RestoreAttributeLocations(TransactionData data, BlockReference br)
        {

            /// Store attributes to the list ///
            List<AttributeReference> ArtributeReferences = new List<AttributeReference>();

            foreach (ObjectId id in br.AttributeCollection)
            {
                AttributeReference ar = data.Transaction.GetObject(id, OpenMode.ForWrite) as AttributeReference;

                ArtributeReferences.Add(ar);
            }

            if (ArtributeReferences.Count == 0)
                return;

            /// Adjust first attribute to it's definition ///
            var A1 = ArtributeReferences[0];
            Point3d p1 = A1.Position;

            List<AttributeDefinition> ADs = new List<AttributeDefinition>();
            // The definition is found by name in the block table, and its attribute definitions
            // are collected in stored order.
            BlockTableRecord bd = data.Transaction.GetObject(data.BlockTable[br.Name], OpenMode.ForRead) as BlockTableRecord;
            foreach (ObjectId id in bd)
            {
                var obj = data.Transaction.GetObject(id, OpenMode.ForRead);
                if (obj is AttributeDefinition)
                {
                    ADs.Add((AttributeDefinition)obj);
                }
            }

            /// Get offset of first attribute from the defenition and ///
            /// make the rest of the attributes match ///
            for (int i = 1; i < ArtributeReferences.Count; i++)
            {
                // Pairs references and definitions by index, so it expects at least as many
                // definitions as references, in matching order; the offset is applied as is,
                // without the reference's scale or rotation.
                Vector3d v3d = ADs[0].Position.GetVectorTo(ADs[i].Position);

                var attrRef = ArtributeReferences[i];
                Point3d p3 = p1.Add(v3d);
                attrRef.Position = p3;
            }
        }
        public string HatchLayerName { get; private set; } 
        public string BoxLayerName { get; private set; }
        public string LeaderLayerName { get; private set; }
        public TransactionData TransactionData { get; private set; }
        public BlockReference BlockReference { get; private set; }

        private DBDictionary currentBlock { get; set; }
        private string blockName { get; set; }

        /// <summary>
        /// These pass through to the wrappers' Entity; the matching Exists properties report
        /// whether each element is present.
        /// </summary>
        public Polyline BoundingBox => _box.Entity;
        public Polyline Leader => _leaderLine.Entity;
        public Hatch Hatch => _hatch.Entity;

        public bool BoundingBoxExists => _box.DoesExist;

        public bool LeaderLineExists => _leaderLine.DoesExist;
        public bool HatchExists => _hatch.DoesExist;

        /// <summary>
        /// Generated elements first, then the block reference itself.
        /// </summary>
        public ObjectIdCollection GetIdsOfAllObjects()
        {
            var ids = GetIdsOfAllGeneratedObjects();
            ids.Add(BlockReference.ObjectId);
            return ids;
        }

        public ObjectIdCollection GetIdsOfAllGeneratedObjects()
        {
            ObjectIdCollection collection = new ObjectIdCollection();
            if (_hatch.DoesExist) collection.Add(_hatch.Entity.ObjectId);
            if (_box.DoesExist) collection.Add(_box.Entity.ObjectId);
            if (_leaderLine.DoesExist) collection.Add(_leaderLine.Entity.ObjectId);
            return collection;
        }

        public Point2d[] AttributeBoundary => _attributeBoundary; // attribute box with padding

        /// <summary>
        /// Reached only through Load, after the reference is confirmed registered, because GetAt on
        /// the entry would fail for an unknown handle.
        /// </summary>
        private C123Block(TransactionData data, BlockReference br)
        {
            // The hatch layer takes the _Rahmen_Schraffur suffix, while frame and leader share the
            // _Rahmen layer of the block's own layer.
            HatchLayerName = br.Layer + "_Rahmen_Schraffur"; ;
            BoxLayerName = br.Layer + "_Rahmen";
            LeaderLayerName = BoxLayerName; // maybe different value in future
            paddingPercent = 0.5;


            TransactionData = data;
            BlockReference = br;

            blockName = br.Handle.Value.ToString();
            currentBlock = (DBDictionary)data.Transaction.GetObject(data.NOD_123Blocks.GetAt(blockName), OpenMode.ForRead);

            // Padding stays 0.5 unless the entry has a padding Xrecord whose first value is a
            // double.
            if(currentBlock.Contains("padding"))
            {
                var xpadding = data.Transaction.GetObject(currentBlock.GetAt("padding"), OpenMode.ForRead) as Xrecord;
                if (xpadding != null)
                {
                    var buffer = xpadding.Data;
                    if(buffer != null)
                    {
                        var values = buffer.AsArray();
                        if(values.Length > 0)
                        paddingPercent = (double)values[0].Value;
                    }
                }
            }

            _attributeBoundary = new Point2d[4];

            // The boundary is filled before the three element wrappers receive this instance and
            // the entry.
            CalculateBoundingBoxVertices(TransactionData.Transaction, BlockReference, ref _attributeBoundary, paddingPercent);

            _box = new C123BoundingBox(this, currentBlock);
            _leaderLine = new C123LeaderLine(this, currentBlock);
            _hatch = new C123BoundingBoxHatch(this, currentBlock);
        }

        /// <summary>
        /// Each Create method returns early when its element already exists, so repeated calls add
        /// nothing.
        /// </summary>
        public void CreateBoundingBox()
        {
            if (_box.DoesExist) 
                return;

            _box.Create();
        }
        public void DeleteBoundingBox()
        {
            _box.Delete();
            _leaderLine.Refresh(); // need to Refresh leader, as bouding box no longer exist
        }

        public void CreateLeaderLine()
        {
            if (LeaderLineExists) 
                return;

            _leaderLine.Create();
        }

        public void DeleteLeaderLine()
        {
            _leaderLine.Delete();
        }

        public void CreateHatch()
        {
            if (_hatch.DoesExist) 
                return;

            _hatch.Create();
        }
        public void DeleteHatch()
        {
            _hatch.Delete();
        }

        /// <summary>
        /// Recomputes the boundary with the stored padding, refreshes box, hatch and leader in that
        /// order, then restores draw order.
        /// </summary>
        public void Refresh()
        {
            CalculateBoundingBoxVertices(TransactionData.Transaction, BlockReference, ref _attributeBoundary, paddingPercent);

            _box.Refresh();
            _hatch.Refresh();
            _leaderLine.Refresh();
            
            refreshDrawOrder();
        }

        /// <summary>
        /// Erases the generated elements but keeps the registration; Delete removes the entry as
        /// well.
        /// </summary>
        public void DeleteElements()
        {
            _box.Delete();
            _leaderLine.Delete();
            _hatch.Delete();
        }

        /// <summary>
        /// Moves all generated elements below the block reference so its attributes draw on top of
        /// the frame and hatch.
        /// </summary>
        private void refreshDrawOrder()
        {
            var ids = GetIdsOfAllGeneratedObjects();
            TransactionData.DrawOrderTable.MoveBelow(ids, BlockReference.Id);
        }
    }

}
