namespace CadPlugin.Tests
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using CadPlugin.Common;
    using MyUtilities.Geometry;
    using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
    using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

    class DrawImageTest
    {
        /// <summary>
        /// Draws one image through CADImageManager and times the drawing and the commit separately.
        /// </summary>
        public static void Start()
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application
                                        .DocumentManager.MdiActiveDocument;

            Editor editor = document.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database database = document.Database;

            using (var tr = database.TransactionManager.StartTransaction())
            {
                TransactionData data = new TransactionData(document, tr);

                CADImageManager manager = new CADImageManager(data.Tr, data.Db);

                var filePath =
                    @"C:\Program Files\TALNORIO ingenieursoftware\TALNORIO 3.7\Support\Images\damage_crack.png";

                var info = manager.LoadImage(filePath);
                // The unit vector of (2,1,0) is about (0.894, 0.447, 0), so the image points about
                // 26.6 degrees above the X axis.
                info.Properties.DirectionVector = new MyUtilities.Geometry.Vector3d(2, 1, 0).GetUnitVector();

                Stopwatch sw = new Stopwatch(); sw.Start();

                List<Entity> list = new List<Entity>();
                manager.DrawImage(list, new[] { info });

                sw.Stop();
                editor.WriteMessage($"Time to draw {sw.ElapsedMilliseconds}");

                // The commit is timed on its own because the new entities are only written to the
                // database when the transaction commits.
                sw.Restart();
                tr.Commit();
                sw.Stop();
                editor.WriteMessage($"Time to commit {sw.ElapsedMilliseconds}");
            }
        }

        /// <summary>
        /// Builds a raster image by hand: it gets or creates the image definition, then inserts and
        /// sizes an image that refers to it.
        /// </summary>
        public static void Start1()
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application
                                        .DocumentManager.MdiActiveDocument;

            Editor editor = document.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database database = document.Database;

            using (var tr = database.TransactionManager.StartTransaction())
            {
                var fileName = @"pipe";
                var imageFilePath = @"C:\Program Files\TALNORIO ingenieursoftware\TALNORIO 3.7\Support\Images\damage_crack.png";

                #region Get/Create Image Definition

                // RasterImageDefs are stored as objects in a special dictionary, 
                // so first open (or create) that dictionary:
                RasterImageDef imageDefinition;
                // This is true only when the definition is created below. It controls whether our
                // reference is disposed at the end.
                bool isNew = false;

                // A drawing that has never held an image has no image dictionary, so one is
                // created on first use.
                ObjectId imageDictionaryId = RasterImageDef.GetImageDictionary(database);
                if (imageDictionaryId.IsNull)
                {
                    imageDictionaryId = RasterImageDef.CreateImageDictionary(database);
                }

                DBDictionary imageDictionary =
                    tr.GetObject(imageDictionaryId,
                            OpenMode.ForRead) as DBDictionary;

                // Now look for our definition in the dicitionary:
                ObjectId imageDefinitionId;

                // The definition is looked up by the key "pipe", not by the file path. A
                // definition already stored under that key is reused, whatever file it points to.
                if (imageDictionary.Contains(fileName))
                {
                    imageDefinitionId = imageDictionary.GetAt(fileName);
                    imageDefinition =
                       tr.GetObject(imageDefinitionId,
                               OpenMode.ForWrite) as RasterImageDef;
                }
                else
                {
                    // If the definition is not in the dictionary, 
                    // then we need to create it:
                    RasterImageDef newDefinition = new RasterImageDef();

                    // Upgrade the open from forRead to forWrite, so we can make
                    // the necessarry changes.
                    imageDictionary.UpgradeOpen();

                    // Add the new objects to the dictionary and to the transaction:
                    imageDefinitionId =
                       imageDictionary.SetAt(fileName, newDefinition);

                    // The new definition becomes part of the transaction only after it is stored
                    // in the dictionary. It is then committed or discarded together with the rest.
                    tr.AddNewlyCreatedDBObject(newDefinition, true);

                    // Finally set the source file and then load the bitmap (this
                    // is the part that reads the image file):
                    newDefinition.SourceFileName = imageFilePath;
                    // The image file is read here. Width, height and resolution are only known
                    // after this call.
                    newDefinition.Load();

                    imageDefinition = newDefinition;

                    isNew = true;
                }

                #endregion Get/Create Image Definition

                BlockTable blockTable =
                    tr.GetObject(database.BlockTableId,
                                 OpenMode.ForRead) as BlockTable;

                BlockTableRecord modelSpace =
                    tr.GetObject(blockTable[BlockTableRecord.ModelSpace],
                                 OpenMode.ForWrite) as BlockTableRecord;

                // (Note that we don't have to set the following properties
                // already set in the RasterImageDef: imageDefId, imageHeight,
                // imageWidth, resolution. However, we do have to explicitely
                // associate the raster def by calling AssociateRasterDef

                using (RasterImage image = new RasterImage())
                {
                    modelSpace.AppendEntity(image);
                    tr.AddNewlyCreatedDBObject(image, true);

                    // Use the handle to reference the image definition
                    image.ImageDefId = imageDefinitionId;

                    Vector3d uVec, vVec;
                    // Imperial drawings use inches, so millimetres are divided by 25.4. Example:
                    // 0.5 mm per pixel times 254 pixels gives 127 mm, which is 5 units.
                    if (database.Measurement == MeasurementValue.English)
                    {
                        uVec = new Vector3d(imageDefinition.ResolutionMMPerPixel.X * image.ImageWidth / (25.4), 0.0, 0.0);
                        vVec = new Vector3d(0.0, imageDefinition.ResolutionMMPerPixel.Y * image.ImageHeight / (25.4), 0.0);
                    }
                    else
                    {
                        uVec = new Vector3d(imageDefinition.ResolutionMMPerPixel.X * image.ImageWidth, 0.0, 0.0);
                        vVec = new Vector3d(0.0, imageDefinition.ResolutionMMPerPixel.Y * image.ImageHeight, 0.0);
                    }

                    // The origin is placed two image heights below the X axis, at X = 1.
                    var center = new Point3d(1, -vVec.Length * 2, 0);
                    // Doubling the V vector draws the image at twice its natural height, while the
                    // width stays the same.
                    var ocs = new CoordinateSystem3d(center, uVec, vVec * 2);
                    image.Orientation = ocs;

                    // Rotation is always in world coord
                    image.Rotation = 0;

                    // Now map the image def to the image, creating the reactor
                    image.AssociateRasterDef(imageDefinition);

                    // If we've had to create a new image def then we can get rid
                    // of our reference to it, as the database will be holding the
                    // other one
                    if (isNew)
                    {
                        // Only a definition created here is disposed. A definition taken from the
                        // dictionary stays open in the transaction.
                        imageDefinition.Dispose();
                    }
                }

                tr.Commit();
            }
        }
    }
}
