/*
 * Turns a set of inventory objects into AutoCAD drawing entities according to options the user
 * picks in a dialog. DrawData shows the dialog and hands the chosen options to
 * DrawDataWithSelectedOptions. That method opens one transaction and lets CreateData build
 * matching pipe, shaft and damage drawers. It then wraps each input object as a SewageObject and
 * passes it to a geometry factory and the damage drawers. Every entity the drawers add is recorded
 * in a CreatedCADEntities instance, which later drives zooming, flattening to Z 0 in non-3D views
 * and, after the commit, labels for attribute blocks. The static objectCollection and AllObjects
 * are replaced on each run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using BlocksAttributes;
using TransactionData = CadPlugin.Common.TransactionData;
using CadPlugin.Common;
using CadPlugin.Inventories.DataDrawers;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.DataDrawers.Drawers.DamageDrawerFilters;
using CadPlugin.Inventories.DataDrawers.Drawers.DamageTextAlignments;
using StationDamageDrawerManagerTypes = CadPlugin.Inventories.DataDrawers.Drawers.DamageTextAlignments.StationDamageDrawerManagerTypes;
using CadPlugin.Inventories.DataDrawers.Drawers.DamageTextDrawers;
using CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using CadPlugin.Inventories.DataDrawers.Drawers.Linetypes;
using CadPlugin.Inventories.DataDrawers.Drawers.Linetypes.PipeLinetypes;
using CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.Sanierung;
using CadPlugin.Inventories.DrawerControllers;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Drawers.DamageDescriptionAlignments;
using CadPlugin.Inventories.Drawers.PipeDrawers;
using CadPlugin.Inventories.Drawers.ShaftDrawers;
using CadPlugin.Inventories.Pipes;
using CadPlugin.Inventories.Shafts;
using SelectDrawingOptionsTypes = CadPlugin.Inventories.View.SelectDrawingOptionsTypes;
using _TALNORIOAttributes;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Inventory.CAD;
using MyLog;
using IObject = Inventory.CAD.SingleObject;
using CadDocument = Autodesk.AutoCAD.ApplicationServices.Document;

namespace CadPlugin.Inventories
{
    // class
    internal class InventoryManager
    {
        /// <summary>
        /// Returns all objects.
        /// </summary>
        public static IEnumerable<SewageObject> AllObjects;
        /// <summary>
        /// Shared across draw runs. SewageObject constructors register themselves here, so it is
        /// cleared at the start of each run before new objects are created. Without the clear,
        /// objects from a previous run would stay in it.
        /// </summary>
        private static SewageObjectsCollection objectCollection = new SewageObjectsCollection();

        // public method
        public static void DrawData(CadDocument doc, DisplayData data)
        {
            MyTraceSource.Information("Start drawing inventary data (objects count: " + data.Objects.Count() + ")");

            Editor ed = doc.Editor;
            Database db = doc.Database;

            //Ask for options
            var selectedOption = SelectDrawingOptionsTypes.MainForm.Show(data.DrawGeometry, data.DrawDamages, data.DrawOrder);
            // A null result means the dialog was cancelled, so nothing is drawn and no transaction
            // is opened.
            if (selectedOption == null)
            {
                MyTraceSource.Information("Canceled inventary draw!");
                doc.Editor.WriteMessage("Abbruch!\n");
                return;
            }

            DrawDataWithSelectedOptions(doc, data, ed, db, selectedOption);

            MyTraceSource.Information("End drawing inventory data");
        }

        /// <summary>
        /// Calls to this wrapper are compiled only when the TEST symbol is defined, so options can
        /// be supplied directly without the dialog.
        /// </summary>
        [Conditional("TEST")]
        public static void DrawDataWithSelectedOptionsTest(CadDocument doc, DisplayData data, Editor ed, Database db,
            SelectDrawingOptionsTypes.SelectedDrawingOptions opt)
        {
            DrawDataWithSelectedOptions(doc, data, ed, db, opt);
        }

        /// <summary>
        /// Runs the whole draw inside one transaction. Drawers are built first, then layers and
        /// block associations are prepared and the objects are drawn. After that the view is zoomed
        /// and, when pipes are not drawn in 3D, all created entities are flattened before the
        /// commit. Labels for attribute blocks, the regen and layer cleanup happen only after the
        /// commit.
        /// </summary>
        private static void DrawDataWithSelectedOptions(CadDocument doc, DisplayData data, Editor ed, Database db,
            SelectDrawingOptionsTypes.SelectedDrawingOptions opt)
        {
            // Created per run. Its constructor also clears the static EntitySources map, so source
            // records refer only to this run's entities.
            var createdEntities = new CreatedCADEntities();
            // Filled inside the transaction but read after it ends, so it holds ObjectIds rather
            // than the BlockReference objects opened in that transaction.
            var attachesIDs = new List<ObjectId>();

            //Drawing to Cad :
            using (var tw = doc.StartTransaction())
            {
                // CreateData needs the open transaction because the drawers and the image manager
                // are built around it. The same createdEntities instance goes to every drawer, so
                // all of them report into one place.
                CreateData(opt, tw, out PipeDrawer pipeDrawer, out ShaftDrawer shaftDrawer,
                    out StationDamagesDrawer damagesDrawer, createdEntities);
                DrawerManager drawerManager = new DrawerManager(pipeDrawer, shaftDrawer);

                // Layers are prepared before any drawer runs and cleaned up only at the very end,
                // after labels and regen.
                LayerManager.Instance.Initialize(db);

                BlockAssociations associations = new BlockAssociations();
                // Visual 3D uses the 3D block set, while plain 2D and 3D views both use the 2D
                // set.
                if (opt.DrawType == SelectDrawingOptionsTypes.DrawView.ViewVisual3d)
                {
                    associations.Initialize3d(db);
                }
                else
                {
                    associations.Initialize2d(db);
                }

                // The finally block closes the progress bar even when a drawer throws. The
                // exception then leaves the using block before Commit is reached.
                try
                {
                    objectCollection.Clear();

                    CadProgressBar.StartLongOperation(data.Objects.Count());

                    // Each input object is paired with its SewageObject so the original can still
                    // be looked up for Massnahmes. CreateByType returns null for objects without
                    // Abwasser data or without an Objektart, and those pairs are dropped. ToList
                    // matters here: creating a SewageObject registers it in objectCollection, so a
                    // lazy query would create and register new objects on every enumeration.
                    var validObjects = data.Objects.Select(x =>
                    {
                        var so = SewageObject.CreateByType(objectCollection, x);
                        return new {SewageO = so, SinleO = x};
                    }).Where(x => x.SewageO != null).ToList();
                    // AllObjects is materialized as well, so later readers see this run's objects
                    // without re-running the factory.
                    AllObjects = validObjects.Select(x => x.SewageO).ToList();

                    // In renovation-only mode CreateData built the Sanierung drawer variants, and
                    // these casts rely on that. Both drawers get the same list of
                    // object/Massnahmes pairs before any object is drawn.
                    if (opt.DrawOnlySanierung)
                    {
                        List<Tuple<SewageObject, ObjectMassnahmes>> validObjectsMassnahmes = validObjects.Select(x =>
                        {
                            ObjectMassnahmes mass = data.OrderStammdaten.GetMassnahmesForOrder(x.SinleO);
                            return new Tuple<SewageObject, ObjectMassnahmes>(x.SewageO, mass);
                        }).ToList();

                        ((ISanierungDataSource) pipeDrawer).SetObjectMassnahmes(validObjectsMassnahmes);
                        ((ISanierungDataSource) shaftDrawer).SetObjectMassnahmes(validObjectsMassnahmes);
                    }

                    foreach (var sewageObject in AllObjects)
                    {
                        var abwasser = sewageObject.Abwasser;

                        // Objects without geometry data are skipped entirely, and nothing is drawn
                        // for them, including damages.
                        if (abwasser.Geometrie?.GeometrieDaten == null) continue;
                        Geometrie geo = abwasser.Geometrie;
                        Geometriedaten gd = geo.GeometrieDaten;

                        // The geometry factory is chosen by GeoObjektart. An unknown kind is
                        // logged as a warning and the object is skipped.
                        MainDrawer factory = MainDrawerManager.GetFactory(geo.GeoObjektart);
                        if (factory == null)
                        {
                            MyTraceSource.Warning($"Maindrawer for GeoobjektArt: {geo.GeoObjektart} is not found!");
                            continue;
                        }

                        // The colour manager of the matching drawer is primed with the current
                        // object before any drawing, so colours come from this object's data.
                        var cm = sewageObject is Pipe
                            ? drawerManager.Pipe.ColorManager
                            : drawerManager.Shaft.ColorManager;
                        cm.Initialize(sewageObject);

                        // The pipe linetype manager receives every object, shafts included, before
                        // the factory runs.
                        pipeDrawer.PipeLinetypeManager.SetSewageObject(sewageObject);

                        // DrawOrder turns on both geometry and damages regardless of the other two
                        // flags. These flags come from the input data, not from the dialog result.
                        if (data.DrawGeometry || data.DrawOrder)
                        {
                            factory.Draw(new TransactionData(tw), sewageObject, associations, drawerManager);
                        }

                        if (data.DrawDamages || data.DrawOrder)
                        {
                            // Shaft damages are always drawn with the circle shaft type here.
                            if (sewageObject is Pipe pipe)
                                pipeDrawer.DrawDamages(pipe);
                            if (sewageObject is Shaft shaft)
                                shaftDrawer.DrawDamages(shaft, ShaftDrawer.ShaftType.Circle);
                        }

                        CadProgressBar.PerformStep();
                    }
                }
                finally
                {
                    CadProgressBar.EndLongOperation();
                }

                //zoom
                attachesIDs = createdEntities.AttributeBlocks.Select(x => x.ObjectId).ToList();
                // Only entities added with affectsView set count for the zoom, and attribute
                // blocks are not part of it.
                var entities = createdEntities.GetAllGeometricExtentsEntities();

                //calculate pipes and shafts bounding box and zoom in screen
                CADZoomHelper.ZoomToEntities(ed, entities, 15);

                // When the pipe drawer is not 3D, every recorded entity, shaft entities included,
                // is moved to Z 0 within the same transaction before the commit.
                if (!pipeDrawer.IsDrawn3d)
                    EntitiesHeight0.SetZ(createdEntities.AllCreatedEntities, tw, 0);

                //Drawing end
                tw.Commit();
            }


            //Attributes
            BlockAttributesFacade.CreateLabel(doc, db, attachesIDs, _123AttributesProperties.Height15);

            // Regen refreshes the display after the committed drawing and the labels, and layer
            // cleanup runs last.
            ed.Regen();
            LayerManager.Instance.Clean(db);
        }

        /// <summary>
        /// Maps the dialog options to concrete helpers: object colours and pipe linetype, damage
        /// colours, a damage text or image drawer, a damage filter, and finally the pipe and shaft
        /// drawers for the chosen view. All helpers share one TransactionData and the caller's
        /// createdEntities. The three drawers are returned through out parameters.
        /// </summary>
        private static void CreateData(SelectDrawingOptionsTypes.SelectedDrawingOptions opt,
            TransactionWrapper tw, out PipeDrawer pipe, out ShaftDrawer shaft, out StationDamagesDrawer damagesDrawer,
            CreatedCADEntities createdEntities)
        {
            var td = new TransactionData(tw);

            SewageObjectColor pipeColor = null;
            SewageObjectColor shaftColor = null;
            DamageColor pipeDamageColors = null;
            DamageColor shaftDamageColors = null;
            PipeLinetype pipeLinetype = null;

            // Renovation mode ignores ColorOfObjects entirely.
            if (opt.DrawOnlySanierung)
            {
                pipeColor = new PipeColorSanierungConcept();
                shaftColor = new ShaftColorSanierungConcept();
                pipeLinetype = new SanierungProcedureLinetype();
            }
            else
            {
                switch (opt.ColorOfObjects)
                {
                    case SelectDrawingOptionsTypes.ObjectColors.None:
                        pipeColor = new DefaultColor();
                        shaftColor = new DefaultColor();
                        pipeLinetype = new ContinuousLinetype();
                        break;
                    case SelectDrawingOptionsTypes.ObjectColors.Status:
                        pipeColor = new PipeColorStatus();
                        shaftColor = new ShaftColorStatus();
                        pipeLinetype = new StatusLinetype();
                        break;
                    case SelectDrawingOptionsTypes.ObjectColors.Owner:
                        pipeColor = new PipeColorOwner();
                        shaftColor = new ShaftColorOwner();
                        pipeLinetype = new OwnerLinetype();
                        break;
                }
            }

            // Checked after the colour scheme, so it replaces whichever linetype was picked, the
            // renovation linetype included.
            if (opt.UseOnlyContinuousLinetype)
                pipeLinetype = new ContinuousLinetype();

            // When not all classes are wanted, the damage colours for pipes and shafts are built
            // from the selected classes. Otherwise plain DamageColor instances are used.
            if (!opt.ColorDamagesWithClasses.DrawAll)
            {
                pipeDamageColors =
                    new PipeDamageColorSelectedClass(opt.ColorDamagesWithClasses.GetSelectedClasses());
                shaftDamageColors =
                    new ShaftDamageColorSelectedClass(opt.ColorDamagesWithClasses.GetSelectedClasses());
            }
            else
            {
                pipeDamageColors = new DamageColor();
                shaftDamageColors = new DamageColor();
            }

            DamageTextDrawer pdd, sdd;

            // Description gives the text drawer, and every other display type draws images. Images
            // are perpendicular to the pipe only for ImagePerpendicular and horizontal otherwise.
            switch (opt.DamageDisplayType)
            {
                case SelectDrawingOptionsTypes.DamageDescriptionDisplayType.Description:
                    damagesDrawer = new StationDamageDrawerManagerTypes.DamageTextDrawer();
                    break;
                default:
                    // The image manager is bound to the current transaction and database.
                    CADImageManager imageManager = new CADImageManager(td.Tr, td.Db);
                    CadImageDrawerWrapper imageDrawer = new CadImageDrawerWrapper(imageManager);

                    StationDamageDrawerManagerTypes.ImageAlignment imageAlignment = StationDamageDrawerManagerTypes.ImageAlignment.Horizontal;
                    if (opt.DamageDisplayType == SelectDrawingOptionsTypes.DamageDescriptionDisplayType
                            .ImagePerpendicular)
                        imageAlignment = StationDamageDrawerManagerTypes.ImageAlignment.PerpendicularToPipe;

                    damagesDrawer = new StationDamageDrawerManagerTypes.DamageImageDrawer(imageDrawer, imageAlignment);
                    break;
            }

            //Init damage drawers
            pdd = new PipeTextDrawer(td, damagesDrawer);
            // Pipe and shaft text drawers share the one station damage drawer chosen above.
            sdd = new ShaftTextDrawer(td, damagesDrawer);

            DamageDrawerFilter damageFilter = null;
            // Chooses between every damage, only the highest class per object or per station, or
            // only the selected classes. The one filter instance is shared by the pipe and shaft
            // drawers.
            switch (opt.DrawDamageSource)
            {
                case SelectDrawingOptionsTypes.DrawDamage.All:
                    damageFilter = new AllDamages();
                    break;
                case SelectDrawingOptionsTypes.DrawDamage.HighestPipeClassOnly:
                    damageFilter = new ObjectHighestDamage();
                    break;
                case SelectDrawingOptionsTypes.DrawDamage.HighestStationClassOnly:
                    damageFilter = new StationHighestDamage();
                    break;
                case SelectDrawingOptionsTypes.DrawDamage.SelectedClasses:
                    damageFilter = new SelectedDamages(opt.DrawDamagesWithClasses.GetSelectedClasses());
                    break;
            }

            //init drawers
            var pipeColorManager = new SewageObjectColorManager(pipeColor, pipeDamageColors);
            // Each colour manager pairs an object colour scheme with a damage colour scheme.
            var shaftColorManager = new SewageObjectColorManager(shaftColor, shaftDamageColors);

            bool drawAs3D = false;
            bool drawAsVisual3D = false;

            // Visual 3D implies 3D. View2d leaves both flags false, View3d sets drawAs3D, and
            // ViewVisual3d sets both.
            switch (opt.DrawType)
            {
                case SelectDrawingOptionsTypes.DrawView.View2d:
                    break;
                case SelectDrawingOptionsTypes.DrawView.View3d:
                    drawAs3D = true;
                    break;
                case SelectDrawingOptionsTypes.DrawView.ViewVisual3d:
                    drawAs3D = true;
                    drawAsVisual3D = true;
                    break;
            }

            // One TextSizeDefinitions built from TextScale is shared by all drawers.
            TextSizeDefinitions textSizes = new TextSizeDefinitions(opt.TextScale);

            // Visual 3D uses dedicated pipe and shaft drawers. The single-line and additional-line
            // options are not read on this path, and no secondary single-line drawer is attached.
            if (drawAsVisual3D)
            {
                if (opt.DrawOnlySanierung)
                {
                    pipe = new SanierungPipeVisual3dDrawer(td, pipeColorManager, pipeLinetype, pdd, textSizes,
                        damageFilter,
                        createdEntities,
                        opt.DrawSanierungConcept,
                        opt.DrawSanierungProcedures);
                    shaft = new SanierungShaftVisual3dDrawer(td, shaftColorManager, sdd, textSizes, damageFilter,
                        createdEntities,
                        opt.DrawSanierungConcept,
                        opt.DrawSanierungProcedures);
                }
                else
                {
                    pipe = new PipeVisual3dDrawer(td, pipeColorManager, pipeLinetype, pdd, textSizes, damageFilter,
                        createdEntities);
                    shaft = new ShaftVisual3dDrawer(td, shaftColorManager, sdd, textSizes, damageFilter, createdEntities);
                }
            }
            else
            {
                // singleDrawer is a real single-line drawer when DrawSingleLine is set. Otherwise
                // it is a Null variant, which is constructed without the drawAs3D flag.
                PipeSingleLineDrawer singleDrawer;

                if (opt.DrawSingleLine)
                {
                    if (opt.DrawOnlySanierung)
                        singleDrawer = new SanierungPipeSingleLineDrawer(td, pipeColorManager, pipeLinetype, pdd,
                            textSizes, damageFilter,
                            createdEntities, drawAs3D,
                            opt.DrawSanierungConcept,
                            opt.DrawSanierungProcedures);
                    else
                        singleDrawer = new PipeSingleLineDrawer(td, pipeColorManager, pipeLinetype, pdd, textSizes,
                            damageFilter,
                            createdEntities, drawAs3D);
                }
                else
                {
                    if (opt.DrawOnlySanierung)
                        singleDrawer = new SanierungPipeSingleLineDrawerNull(td, pipeColorManager, pipeLinetype, pdd,
                            textSizes, damageFilter,
                            createdEntities);
                    else
                        singleDrawer = new PipeSingleLineDrawerNull(td, pipeColorManager, pipeLinetype, pdd, textSizes,
                            damageFilter,
                            createdEntities);
                }


                // A second Null drawer, used as the secondary drawer when the single-line drawer
                // itself becomes the main pipe drawer.
                PipeSingleLineDrawerNull singleDrawerNull = new PipeSingleLineDrawerNull(td, pipeColorManager,
                    pipeLinetype,
                    pdd, textSizes, damageFilter,
                    createdEntities);

                // With None, the chosen single-line drawer becomes the main pipe drawer and its
                // secondary is swapped for the Null one, so the drawer is not set as its own
                // secondary. Example: DrawSingleLine on with Double gives a PipeDoubleLineDrawer
                // whose secondary is a PipeSingleLineDrawer. DrawSingleLine off with None gives a
                // PipeSingleLineDrawerNull as the main drawer.
                switch (opt.DrawAdditionalLines)
                {
                    case SelectDrawingOptionsTypes.AdditionalPipeLinetype.None:
                        pipe = singleDrawer;
                        singleDrawer = singleDrawerNull;
                        break;
                    case SelectDrawingOptionsTypes.AdditionalPipeLinetype.SingleLineWidthWidth:
                        if (opt.DrawOnlySanierung)
                            pipe = new SanierungPipeSingleLineWidthDrawer(td, pipeColorManager, pipeLinetype, pdd,
                                textSizes, damageFilter,
                                createdEntities, drawAs3D,
                                opt.DrawSanierungConcept,
                                opt.DrawSanierungProcedures);
                        else
                            pipe = new PipeSingleLineWidthDrawer(td, pipeColorManager, pipeLinetype, pdd, textSizes,
                                damageFilter,
                                createdEntities, drawAs3D);
                        break;
                    case SelectDrawingOptionsTypes.AdditionalPipeLinetype.Double:
                        if (opt.DrawOnlySanierung)
                            pipe = new SanierungPipeDoubleLineDrawer(td, pipeColorManager, pipeLinetype, pdd, textSizes,
                                damageFilter,
                                createdEntities, drawAs3D,
                                opt.DrawSanierungConcept,
                                opt.DrawSanierungProcedures);
                        else
                            pipe = new PipeDoubleLineDrawer(td, pipeColorManager, pipeLinetype, pdd, textSizes,
                                damageFilter,
                                createdEntities, drawAs3D);
                        break;
                    case SelectDrawingOptionsTypes.AdditionalPipeLinetype.DoubleFilledMiddle:
                        if (opt.DrawOnlySanierung)
                            pipe = new SanierungPipeDoubleLineFillDrawer(td, pipeColorManager, pipeLinetype, pdd,
                                textSizes, damageFilter,
                                createdEntities, drawAs3D,
                                opt.DrawSanierungConcept,
                                opt.DrawSanierungProcedures);
                        else
                            pipe = new PipeDoubleLineFillDrawer(td, pipeColorManager, pipeLinetype, pdd, textSizes,
                                damageFilter,
                                createdEntities, drawAs3D);
                        break;
                    case SelectDrawingOptionsTypes.AdditionalPipeLinetype.DoubleFilledAll:
                        if (opt.DrawOnlySanierung)
                            pipe = new SanierungPipeDoubleLineAllDrawer(td, pipeColorManager, pipeLinetype, pdd,
                                textSizes, damageFilter,
                                createdEntities, drawAs3D,
                                opt.DrawSanierungConcept,
                                opt.DrawSanierungProcedures);
                        else
                            pipe = new PipeDoubleLineAllDrawer(td, pipeColorManager, pipeLinetype, pdd, textSizes,
                                damageFilter,
                                createdEntities, drawAs3D);
                        break;
                    default:
                        // Any other value stops with NotSupportedException while drawers are still
                        // being created, before any object is drawn.
                        throw new NotSupportedException("Pipe drawer not assigned!");
                }

                // Attaches the secondary single-line drawer chosen above to whichever main pipe
                // drawer was picked.
                pipe.SetSingleLineDrawer(singleDrawer);

                // In 2D and 3D views there is one shaft drawer type per mode, and drawAs3D tells
                // the two views apart.
                if (opt.DrawOnlySanierung)
                {
                    shaft = new SanierungShaft3dDrawer(td, shaftColorManager, sdd, textSizes, damageFilter,
                        createdEntities, drawAs3D,
                        opt.DrawSanierungConcept,
                        opt.DrawSanierungProcedures);
                    shaft.DrawDamageShaft = opt.DrawObjectWithHighestDamageClass;
                }

                else
                {
                    shaft = new Shaft3dDrawer(td, shaftColorManager, sdd, textSizes, damageFilter, createdEntities,
                        drawAs3D);
                    shaft.DrawDamageShaft = opt.DrawObjectWithHighestDamageClass;
                }
            }

            // Set on every path, visual 3D included.
            pipe.DrawDamagePipe = opt.DrawObjectWithHighestDamageClass;
        }

        /// <summary>
        /// Collects the entities that drawers create during one run. Entities marked affectsView go
        /// to per-kind extents lists used for zooming. Every pipe and shaft entity goes to
        /// AllCreatedEntities for Z flattening, and attribute blocks are kept apart for labelling.
        /// Each addition also records the source file and line that made it.
        /// </summary>
        internal class CreatedCADEntities
        {
            public IEnumerable<Entity> GetAllGeometricExtentsEntities()
            {
                // Pipe extents come first, then shaft extents. The result is lazy, so it reflects
                // the lists at the time it is enumerated.
                return PipeGeometricExtentsEntities.Concat(ShaftGeometricExtentsEntities);
            }

            public List<Entity> PipeGeometricExtentsEntities { get; private set; } = new List<Entity>();

            public List<Entity> ShaftGeometricExtentsEntities { get; private set; } = new List<Entity>();

            /// <summary>
            /// Attribute blocks are kept only here: AddAttributeBlock does not put them into
            /// AllCreatedEntities or the extents lists.
            /// </summary>
            public List<BlockReference> AttributeBlocks { get; private set; } = new List<BlockReference>();

            /// <summary>
            /// Read-only view over the private list, so entities enter it only through the Add
            /// methods.
            /// </summary>
            public IEnumerable<Entity> AllCreatedEntities => allCreatedEntities;
            private List<Entity> allCreatedEntities { get; set; } = new List<Entity>();

            /// <summary>
            /// Static, so it outlives any one instance. Maps an entity handle value to the caller
            /// file and line that registered it. Each new instance clears it.
            /// </summary>
            public static readonly Dictionary<long, string> EntitySources = new Dictionary<long, string>();

            /// <summary>
            /// Length of the path prefix trimmed from caller file paths, where 0 means not yet
            /// computed.
            /// </summary>
            public int startPathIndex = 0;

            public CreatedCADEntities()
            {
                EntitySources.Clear();
            }

            /// <summary>
            /// The prefix length is the length of the directory two levels above the working
            /// directory, computed on first use. Example: working directory C:\w\x\y gives C:\w,
            /// length 4, so caller file C:\w\src\A.cs is stored as \src\A.cs. If no such directory
            /// exists, the length stays 0 and the full path is kept. Math.Min keeps Substring in
            /// range for shorter paths. A handle already present keeps its first record.
            /// </summary>
            private void AddEntitySource(Entity e, string fileName, int lineNumber)
            {
                if (startPathIndex == 0)
                {
                    var solutionDir = Directory.GetParent(Environment.CurrentDirectory)?.Parent?.FullName;
                    startPathIndex = solutionDir?.Length ?? 0;
                }

                var key = e.ObjectId.Handle.Value;
                if (!EntitySources.ContainsKey(key))
                    EntitySources.Add(e.ObjectId.Handle.Value,
                        $"{fileName.Substring(Math.Min(startPathIndex, fileName.Length))} line:{lineNumber}");
            }

            /// <summary>
            /// CallerFilePath and CallerLineNumber are filled in by the compiler at each call site,
            /// so callers leave them out.
            /// </summary>
            public void AddAttributeBlock(BlockReference br,
                [CallerFilePath] string callerFile = "",
                [CallerLineNumber] int callerLine = 0)
            {
                AttributeBlocks.Add(br);
                AddEntitySource(br, callerFile, callerLine);
            }

            public void AddPipeEntity(Entity e,
                bool affectsView = false,
                [CallerFilePath] string callerFile = "",
                [CallerLineNumber] int callerLine = 0)
            {
                // affectsView defaults to false, so an entity widens the zoom region only when the
                // caller asks for it.
                if (affectsView) PipeGeometricExtentsEntities.Add(e);
                allCreatedEntities.Add(e);
                AddEntitySource(e, callerFile, callerLine);
            }

            public void AddShaftEntity(Entity e,
                bool affectsView = false,
                [CallerFilePath] string callerFile = "",
                [CallerLineNumber] int callerLine = 0)
            {
                if (affectsView) ShaftGeometricExtentsEntities.Add(e);
                allCreatedEntities.Add(e);
                AddEntitySource(e, callerFile, callerLine);
            }

            public void ClearAll()
            {
                AttributeBlocks.Clear();
                PipeGeometricExtentsEntities.Clear();
                ShaftGeometricExtentsEntities.Clear();
            }
        }
    }
}
