/*
 * Places raster images into an AutoCAD database inside a transaction that the caller supplies and
 * this class never commits or disposes. The constructor makes sure the database's image dictionary
 * exists and opens it. LoadImage picks an image key through GetImageInfo, then either reuses the
 * RasterImageDef stored under that key or creates and loads a new one, and it caches the id and
 * definition in rasterImageDefs. DrawImage reads only that cache, so each ImageInfo must first be
 * loaded through the same manager instance. For each image it appends a RasterImage to model
 * space, sizes and places it from Properties, and can rotate it about its centre.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using MapPoint3d = MyUtilities.Geometry.Point3d;
using MapVector3d = MyUtilities.Geometry.Vector3d;

namespace CadPlugin.Common
{
    public class CADImageManager
    {
        private readonly Transaction tr;
        private readonly Database db;

        private DBDictionary imageDictionary;

        /// <summary>
        /// Cache of definitions keyed by image key, holding the ObjectId and the definition. It is
        /// filled only by LoadImage and is the only place DrawImage looks.
        /// </summary>
        private Dictionary<string, Tuple<ObjectId, RasterImageDef>> rasterImageDefs
            = new Dictionary<string, Tuple<ObjectId, RasterImageDef>>();

        public CADImageManager(Transaction tr, Database db)
        {
            this.tr = tr;
            this.db = db;

            var imageDict = RasterImageDef.GetImageDictionary(db);
            // A database without an image dictionary gets one created, and its id is fetched
            // again. The dictionary is then held open for read; LoadImage upgrades it only while
            // adding an entry.
            if (imageDict.IsNull)
            {
                RasterImageDef.CreateImageDictionary(db);
                imageDict = RasterImageDef.GetImageDictionary(db);
            }
            imageDictionary = tr.GetObject(imageDict, OpenMode.ForRead) as DBDictionary;
        }

        /// <summary>
        /// Loads image to CAD database.
        /// </summary>
        /// <param name="fileName"></param>
        public ImageInfo LoadImage(string fileName)
        {
            var info = GetImageInfo(fileName);

            RasterImageDef img;
            ObjectId id;

            // GetImageInfo returns either a key whose definition already has this exact source
            // path, or a key not yet in the dictionary. So a hit here means the existing
            // definition is reused and the file is not loaded again.
            if (imageDictionary.Contains(info.Id))
            {
                id = imageDictionary.GetAt(info.Id);
                img = tr.GetObject(id, OpenMode.ForWrite) as RasterImageDef;
                // The indexer is used here rather than Add, so loading the same file twice
                // replaces the cache entry instead of throwing.
                rasterImageDefs[info.Id] = new Tuple<ObjectId, RasterImageDef>(id, img);
            }
            else
            {
                img = new RasterImageDef();

                // Add the dictionary record to the raster image dictionary            
                imageDictionary.UpgradeOpen();
                // The new definition is stored under the chosen key and then handed to the
                // transaction, which makes it part of the database when the caller commits.
                id = imageDictionary.SetAt(info.Id, img);
                tr.AddNewlyCreatedDBObject(img, true);

                // Set the source for the image file and load it.
                img.SourceFileName = info.FilePath;
                img.Load();

                // reset the transaction to read for other activities.
                imageDictionary.DowngradeOpen();

                rasterImageDefs.Add(info.Id, new Tuple<ObjectId, RasterImageDef>(id, img));
            }

            return info;
        }

        public void DrawImage(List<Entity> createdEntities, params ImageInfo[] infos)
        {
            ObjectId id;
            RasterImageDef img = null;

            // Get the current database and start the Transaction Manager
            var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            var currentSpace = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                OpenMode.ForWrite) as BlockTableRecord;

            foreach (var info in infos)
            {
                // The check is against this manager's cache, not the database. An image present in
                // the dictionary but never loaded through this instance still throws.
                if (!rasterImageDefs.ContainsKey(info.Id))
                    throw new FileNotFoundException($"Image {info.Id} has not been loaded! You must Load it first.");

                id = rasterImageDefs[info.Id].Item1;
                img = rasterImageDefs[info.Id].Item2;

                var rImg = new RasterImage();

                // Specify the ImageDef (i.e. which image to use for this entity), and then add it to the database.
                rImg.ImageDefId = id;
                currentSpace.AppendEntity(rImg);
                tr.AddNewlyCreatedDBObject(rImg, true);
                createdEntities.Add(rImg);

                double width = info.Properties.Width;
                double height = info.Properties.Height;

                // Raster image zero angle is X+
                var sVector = new Vector3d(width, 0, 0);
                var tVector = new Vector3d(0, height, 0);
                var basePoint = info.Properties.BottomLeftPosition;


                var sDirection = info.Properties.DirectionVector;
                sDirection = sDirection.GetAs2d().GetAs3d(0);
                sDirection = sDirection.GetUnitVector();
                Vector3d sv2 = CADGraphicsConverter.ToCADVector(sDirection.Multiply(width));

                double rotAngle = Math.PI / 2;

                var tDirection = info.Properties.DirectionVector;
                tDirection = tDirection.GetAs2d().GetAs3d(0);
                tDirection = tDirection.GetUnitVector();
                Vector3d tv2 = CADGraphicsConverter.ToCADVector(tDirection.Multiply(height))
                                                                    .RotateBy(rotAngle, Vector3d.ZAxis);

                var coordinateSystem = new CoordinateSystem3d(CADGraphicsConverter.ToCADPoint(basePoint), sv2, tv2);
                // The image frame is axis-aligned, with its origin at BottomLeftPosition, u =
                // (width,0,0) and v = (0,height,0). For example, width 4 and height 2 at (10,5)
                // cover the area from (10,5) to (14,7).
                coordinateSystem = new CoordinateSystem3d(CADGraphicsConverter.ToCADPoint(basePoint),
                                                   new Vector3d(width, 0, 0),
                                                   new Vector3d(0, height, 0));
                rImg.Orientation = coordinateSystem;

                // Rotation is applied only when DoubleHelper does not judge ImageRotationRad equal
                // to zero at a tolerance of 0.001.
                if (!DoubleHelper.AreEqual(info.Properties.ImageRotationRad, 0, 0.001))
                {
                    // The centre comes from the unrotated rectangle and uses Z = 0. With the
                    // example above it is (12,6), and the image turns about that point around the
                    // Z axis.
                    var center = new Point3d(basePoint.X + width / 2, basePoint.Y + height / 2, 0);
                    rImg.TransformBy(Matrix3d.Rotation(info.Properties.ImageRotationRad, Vector3d.ZAxis, center));
                }

                // Associate the RasterDef with the image.                
                rImg.AssociateRasterDef(img);
            }
        }

        /// <summary>
        /// Checks existing dictionaries and their paths and returns image id based on that.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private ImageInfo GetImageInfo(string filePath)
        {
            // The key starts as the bare file name. If that key belongs to a definition with
            // another source path, the loop tries the file name plus a counter: "a.png", then
            // "a.png0", then "a.png1", and so on. It stops at the first free key or at the first
            // key whose definition has the same path, compared as exact, case-sensitive strings.
            string fileName = Path.GetFileName(filePath);
            string cleanId = fileName;
            ImageInfo info = null;

            int lastExportIdPostfix = 0;
            while (info == null)
            {
                if (imageDictionary.Contains(cleanId))
                {
                    var id = imageDictionary.GetAt(cleanId);
                    var existingImg = tr.GetObject(id, OpenMode.ForWrite) as RasterImageDef;
                    if (existingImg.SourceFileName == filePath)
                        info = new ImageInfo2(cleanId, filePath);

                    cleanId = fileName + lastExportIdPostfix++;
                }
                else
                    info = new ImageInfo2(cleanId, filePath);
            }

            return info;
        }

        /// <summary>
        /// The constructor is protected, so instances come only from the private ImageInfo2 through
        /// LoadImage. Callers then adjust Properties before calling DrawImage.
        /// </summary>
        public class ImageInfo
        {
            private ImageInfoProperties _Properties;
            public string Id { get; private set; }
            public string FilePath { get; private set; }

            public ImageInfoProperties Properties
            {
                get { return _Properties; }
                set
                {
                    // Properties can be replaced but never set to null, so DrawImage can read it
                    // without a check.
                    if (value == null)
                        throw new ArgumentNullException("ImageInfo can't have empty properties.");
                    _Properties = value;
                }
            }

            protected ImageInfo(string id, string path)
            {
                Id = id;
                FilePath = path;
                Properties = new ImageInfoProperties();
            }
        }

        /// <summary>
        /// The defaults give a 1 by 1 image at the origin with direction +X and no rotation.
        /// </summary>
        public class ImageInfoProperties
        {
            public double Width { get; set; }
            public double Height { get; set; }
            public double ImageRotationRad { get; set; } = 0;
            public MapPoint3d BottomLeftPosition { get; set; }
            public MapVector3d DirectionVector { get; set; }

            public ImageInfoProperties()
            {
                Width = 1;
                Height = 1;
                BottomLeftPosition = new MapPoint3d(0, 0, 0);
                DirectionVector = new MapVector3d(1, 0, 0);
            }
        }

        /// <summary>
        /// This private subclass exists only to reach the protected constructor from inside the
        /// manager.
        /// </summary>
        private class ImageInfo2 : ImageInfo
        {
            public ImageInfo2(string id, string path) : base(id, path) { }
        }
    }
}
