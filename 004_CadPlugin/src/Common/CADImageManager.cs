/*
 * Places raster images into a drawing within one TransactionData. The constructor makes sure the
 * image dictionary exists. LoadImage picks a dictionary key for a file path, either reusing the
 * RasterImageDef for the same path or creating and loading a new one, and caches the def's id and
 * object. DrawImage must follow LoadImage for every info it receives: it creates a RasterImage per
 * info in the transaction's block record, sizes and positions it from the info's properties,
 * optionally rotates it and associates it with its def.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using System.IO;
using System.Drawing;
using Autodesk.AutoCAD.Geometry;
using MyUtilities.Geometry;

namespace CadPlugin.Common
{
    internal class CADImageManager
    {
        /// <summary>
        /// Supplies the database, the open transaction and the block record that images are
        /// appended to; every object here is opened through it.
        /// </summary>
        private readonly TransactionData tr;

        // Dictionary { Raster Image id : Tuple { id of Raster Image def in Block, Raster Image def in Block }}
        private Dictionary<string, Tuple<ObjectId, RasterImageDef>> rasterImageDefs = new Dictionary<string, Tuple<ObjectId, RasterImageDef>>();
        private DBDictionary imageDictionary;

        public CADImageManager(TransactionData tr) {
            this.tr = tr;
            ObjectId dictionaryId = RasterImageDef.GetImageDictionary(tr.Db);
            if (dictionaryId.IsNull) {  // dictionary might not be created yet
                RasterImageDef.CreateImageDictionary(tr.Db);
                dictionaryId = RasterImageDef.GetImageDictionary(tr.Db);
            }
            // Kept open for read; LoadImage upgrades it only while adding a new def.
            imageDictionary = tr.Tr.GetObject(dictionaryId, OpenMode.ForRead) as DBDictionary;
        }


        /// <summary>
        /// Call before drawing image.
        /// </summary>
        /// <param name="fileName">Path to image</param>
        /// <returns></returns>
        public ImageInfo LoadImage(string fileName) {
            ImageInfo info = GetImageInfo(fileName);
            RasterImageDef rImage;
            ObjectId rImageDefId;

            // A key already in the dictionary means GetImageInfo found a def with this exact path,
            // so that def is reused. The cache check covers a second LoadImage of the same file.
            if (imageDictionary.Contains(info.Id)) {
                rImageDefId = imageDictionary.GetAt(info.Id);
                rImage = tr.Tr.GetObject(rImageDefId, OpenMode.ForWrite) as RasterImageDef;
                if (!rasterImageDefs.ContainsKey(info.Id))
                    rasterImageDefs.Add(info.Id, new Tuple<ObjectId, RasterImageDef>(rImageDefId, rImage));
            } else {
                rImage = new RasterImageDef();

                // Write access to the dictionary is held only while the new def is added, and is
                // dropped again before the def is cached.
                imageDictionary.UpgradeOpen();
                rImageDefId = imageDictionary.SetAt(info.Id, rImage);
                tr.Tr.AddNewlyCreatedDBObject(rImage, true);
                rImage.SourceFileName = info.FilePath;

                rImage.Load();
                
                imageDictionary.DowngradeOpen();

                rasterImageDefs.Add(info.Id, new Tuple<ObjectId, RasterImageDef>(rImageDefId, rImage));
            }


            return info;
        }
        /// <summary>
        /// Each info must come from LoadImage on this same manager, or a FileNotFoundException is
        /// thrown; images created before the throw stay appended and in createdEntities. The block
        /// record is upgraded to write once and left that way.
        /// </summary>
        public void DrawImage(List<Entity> createdEntities, params ImageInfo[] infos) {
            ObjectId rImageDefId;
            RasterImageDef rImageDef = null;

            tr.Btr.UpgradeOpen();
            foreach (var info in infos) {
                if (!rasterImageDefs.ContainsKey(info.Id)) throw new FileNotFoundException("Image " + info.Id +" has not been loaded! You must Load it first.");

                rImageDefId = rasterImageDefs[info.Id].Item1;
                rImageDef = rasterImageDefs[info.Id].Item2;

                RasterImage rasterImage = new RasterImage();

                rasterImage.ImageDefId = rImageDefId;
                tr.Btr.AppendEntity(rasterImage);
                tr.Tr.AddNewlyCreatedDBObject(rasterImage, true);
                createdEntities.Add(rasterImage);


                double width = info.Properties.Width;
                double height = info.Properties.Height;
                Autodesk.AutoCAD.Geometry.Vector3d imageWidthCAD = new Autodesk.AutoCAD.Geometry.Vector3d(width, 0, 0);
                Autodesk.AutoCAD.Geometry.Vector3d imageHeightCAD = new Autodesk.AutoCAD.Geometry.Vector3d(0, height, 0);


                MyUtilities.Geometry.Point3d position = info.Properties.BottomLeftPosition;
                MyUtilities.Geometry.Vector3d directionVector, directionVector2;
                double angleBetweendVectors; Autodesk.AutoCAD.Geometry.Vector3d widthVector, heightVector;
                CoordinateSystem3d imageCoordinates;
                // Calculate widthVector
                directionVector = info.Properties.DirectionVector;
                directionVector = directionVector.GetAs2d().GetAs3d();
                {
                    directionVector = directionVector.GetUnitVector();
                    widthVector = CADGraphicsConverter.ToCADVector(directionVector.Multiply(width));
                    // Calculate heightVector
                    angleBetweendVectors = Math.PI / 2;
                    directionVector2 = info.Properties.DirectionVector;
                    directionVector2 = directionVector2.GetAs2d().GetAs3d();
                    directionVector2 = directionVector2.GetUnitVector();
                    heightVector = CADGraphicsConverter.ToCADVector(directionVector2.Multiply(height))
                         .RotateBy(angleBetweendVectors, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis);
                    // CoordinateSystem
                    imageCoordinates = new CoordinateSystem3d(
                        CADGraphicsConverter.ToCADPoint(position),
                        widthVector,
                        heightVector);
                }
                // The orientation is a width-by-height rectangle on the X and Y axes with its
                // origin at BottomLeftPosition. For example, width 4 and height 2 at (10,5) cover
                // (10,5) to (14,7).
                imageCoordinates = new CoordinateSystem3d(
                    CADGraphicsConverter.ToCADPoint(position),
                    new Autodesk.AutoCAD.Geometry.Vector3d(width, 0, 0),
                    new Autodesk.AutoCAD.Geometry.Vector3d(0, height, 0));
                rasterImage.Orientation = imageCoordinates;

                // Image Rotation
                if (!DoubleHelper.AreEqual(info.Properties.ImageRotationRad, 0, 0.001)) {
                    Autodesk.AutoCAD.Geometry.Point3d center = new Autodesk.AutoCAD.Geometry.Point3d(position.X + (width / 2),
                        position.Y + (height / 2), 0);
                    rasterImage.TransformBy(Matrix3d.Rotation(info.Properties.ImageRotationRad, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, center));
                }


                rasterImage.AssociateRasterDef(rImageDef);
            }



        }

        /// <summary>
        /// Starts with the bare file name as the key. A key held by a def with exactly the same
        /// SourceFileName is reused; otherwise a counter is appended, so a.png held for another
        /// path tries a.png0, then a.png1, until a key is free or matches.
        /// </summary>
        private ImageInfo GetImageInfo(string filePath) {
            RasterImageDef rImageDef;
            ObjectId rImageDefId;

            string fileName = Path.GetFileName(filePath);
            string id = fileName;
            ImageInfo info = null;

            int intI = 0;

            do {
                if (imageDictionary.Contains(id)) {
                    rImageDefId = imageDictionary.GetAt(id);
                    rImageDef = tr.Tr.GetObject(rImageDefId, OpenMode.ForWrite) as RasterImageDef;
                    if (rImageDef.SourceFileName == filePath) {
                        info = new ImageInfo2(id, filePath);
                        break;
                    }
                    id = fileName + intI++;
                    continue;
                }
                info = new ImageInfo2(id, filePath);
                break;
            } while (info == null);
            return info;

        }

        /// <summary>
        /// Only the private ImageInfo2 can construct it, so callers get instances from LoadImage
        /// and then adjust Properties. Properties can be replaced but never set to null.
        /// </summary>
        public class ImageInfo
        {
            public string Id { get; private set; }
            public string FilePath { get; private set; }
            private ImageInfoProperties _Properties;
            public ImageInfoProperties Properties {
                get {
                    return _Properties;
                }
                set {
                    if (value == null) throw new ArgumentNullException("ImageInfo can't have empty properties.");
                    _Properties = value;
                }
            }

            protected ImageInfo(string id, string path) {
                this.Id = id;
                this.FilePath = path;
                this.Properties = new ImageInfoProperties();
            }
        }
        public class ImageInfoProperties
        {
            public double Width { get; set; }
            public double Height { get; set; }
            public MyUtilities.Geometry.Point3d BottomLeftPosition { get; set; }
            // z should always be zero
            public MyUtilities.Geometry.Vector3d DirectionVector { get; set; }
            public double ImageRotationRad { get; set; } = 0;

            /// <summary>
            /// By default the image is 1 by 1, placed at the origin, with its direction along X.
            /// </summary>
            public ImageInfoProperties() {
                Width = 1;
                Height = 1;
                BottomLeftPosition = new MyUtilities.Geometry.Point3d(0, 0, 0);
                DirectionVector = new MyUtilities.Geometry.Vector3d(1, 0, 0);
            }
        }

        private class ImageInfo2 : ImageInfo
        {
            public ImageInfo2(string id, string path) : base(id, path) { }
            
        }


    }
}
