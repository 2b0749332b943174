/*
 * Interactive test commands that build pipe cross-section profiles in the active AutoCAD document
 * and sweep them into solids with CADSolid3dHelper.CreateSolidAlongPath. Each test opens a
 * transaction, gets a path (a picked 2D or 3D polyline, or a fixed straight polyline), and turns
 * it into a 3D point list in which 2D vertices take the polyline's elevation as Z. Several
 * profiles are set side by side by shifting the path or the outline along a horizontal direction
 * perpendicular to the path's first segment, one fixed step per profile. Each test ends with a
 * single Commit, and every early return skips it. The only state shared between calls is the
 * static flag that Start reads.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.DataDrawers;
using CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers;
using CadPlugin.Inventories.Pipes;
using CadPlugin.Sewage;
using CadPlugin.Inventories;
using CadPlugin.Sewage.Pipe3dProfiles;
using CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;
using PipeProfileCreators = CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators;

namespace CadPlugin.Tests.Common
{
    /// <summary>
    /// Holds static test entry points only; nothing is kept per instance.
    /// </summary>
    class CADSolid3dHelper_Test
    {
        /// <summary>
        /// Static, so it lives across every Start call in the loaded plugin and is never reset to
        /// true once cleared.
        /// </summary>
        static bool firstCall = true;

        /// <summary>
        /// The first call only clears firstCall and draws nothing. Every later call runs
        /// SweepWithExistingObjectsTest.
        /// </summary>
        public static void Start()
        {
            if (firstCall)
            {
                firstCall = false;
            }
            else
                SweepWithExistingObjectsTest();
        }

        /// <summary>
        /// Sweeps a clone of a picked base entity along a second picked polyline. If the first pick
        /// is not OK, it draws a default circular profile outline of diameter d instead and commits
        /// that. If the second pick is not OK, it returns before Commit.
        /// </summary>
        public static void SweepWithExistingObjectsTest()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            // Diameter used for the fallback circle profile and for Profilbreite below. With d =
            // 2, (int)(d * 1000) gives 2000.
            double d = 2;

            // tr.MS is the block table record that takes new entities, tr.Tr the transaction that
            // registers them; MS is opened for write before anything is appended.
            using (var tr = doc.StartTransaction())
            {
                ((DBObject)tr.MS).UpgradeOpen();

                // Poly - Linie wählen
                var prOpt = new PromptEntityOptions("Select base polyline");
                prOpt.SetRejectMessage("Not a polyline");
                // exactMatch true admits only these exact classes, so a Polyline2d or other
                // derived entity is rejected with the message above.
                prOpt.AddAllowedClass(typeof(Polyline3d), true);
                prOpt.AddAllowedClass(typeof(Polyline), true);
                var per = ed.GetEntity(prOpt);

                // Any status other than OK (cancel, none, error) takes the fallback path, so this
                // branch also commits to the drawing.
                if (per.Status != PromptStatus.OK)
                {
                    var profileManager = new ComplexSolidEntitiesCollection();
                    var pipeParameters = PipeParameters.CreateCircle(d);
                    PipeProfileCreators.PipeProfileCircle.Instance.CreateEntityBase(pipeParameters, profileManager);

                    // The outline of the first entry that CreateEntityBase put into profileManager
                    // is what gets appended below.
                    var profile = profileManager.First().GetProfile();

                    var baeProfileEntity = profile.BaseProfileEntity;
                    profile.Dispose();

                    tr.MS.AppendEntity(baeProfileEntity);
                    tr.Tr.AddNewlyCreatedDBObject(baeProfileEntity, true);
                    tr.Commit();
                }
                else
                {
                    // Both allowed classes pass the prompt, so the object is read as an Entity.
                    var plo = tr.GetObjectWrite<Entity>(per.ObjectId);

                    // Klone erzeugen
                    var clone = (Entity)plo.Clone();
                    // The clone is made database-resident here and then serves as the sweep
                    // profile. The picked base entity itself is left unchanged.
                    tr.MS.AppendEntity(clone);
                    tr.Tr.AddNewlyCreatedDBObject(clone, true);

                    // Path - Polyline wählen
                    prOpt.Message = "Select path polyline.";
                    // The same options object is reused, so the class filter and reject message
                    // still apply and only the prompt text changes.
                    per = ed.GetEntity(prOpt);
                    // Returning here skips Commit, so the clone appended above is not committed.
                    if (per.Status != PromptStatus.OK)
                        return;
                    plo = tr.GetObjectWrite<Entity>(per.ObjectId);
                    Entity path = plo;

                    IEnumerable<Point3d> points = null;
                    // The path's own type tells how its points are read; the base may be of the
                    // other kind.
                    if (path is Polyline)
                    {
                        var pll = (Polyline)path;
                        // Example: a vertex (1, 0) on a polyline with elevation 1.5 becomes (1, 0,
                        // 1.5).
                        points = pll.GetPoints().Select(s => s.FromCADPoint().GetWithHeight(pll.Elevation).ToCADPoint());
                    }
                    else
                    {
                        points = ((Polyline3d)path).GetPoints(tr);
                    }

                    Dictionary<object, bool> keyValuePairs = new Dictionary<object, bool>();
                    List<ComplexSolidEntitiesCollection> ComplexSolidEntitiesCollection = new List<ComplexSolidEntitiesCollection>();
                    AbwassertechnischeAnlagen anlage = new AbwassertechnischeAnlagen(null);
                    anlage.Objektbezeichnung = "123test";
                    anlage.Objektart = (int)Anlagenklasse.KANTE;
                    Kante kante = new Kante(anlage);
                    anlage.Auswahlelement = kante;
                    kante.Profil = new Profil(kante);
                    // Example: d = 2 gives a Profilbreite of 2000.
                    kante.Profil.Profilbreite = (int)(d * 1000);

                    Pipe pipe = new Pipe(new SewageObjectsCollection(), anlage, null, null);



                    ComplexSolidEntitiesCollection coll1 = new ComplexSolidEntitiesCollection();
                    var pipeParameters = PipeParameters.CreateCircle(d);
                    PipeProfileCreators.PipeProfileCircle.Instance.CreateEntityBase(pipeParameters, coll1);
                    ComplexSolidEntitiesCollection.Add(coll1);


                    double currentOffset = 0;
                    double l = d * 3;

                    // Die Richtung senkrecht auf den Wegpunkten.
                    var directionOfOffset = points.ElementAt(0).GetVectorTo(points.ElementAt(1));
                    // Requires at least two path points, since ElementAt(1) throws on a shorter
                    // sequence. Example: points (1,0,1.5) and (1,3,1.5) give (0,3,0), which the
                    // -90° turn about Z makes (3,0,0) and normalizing makes (1,0,0).
                    directionOfOffset = directionOfOffset.RotateBy(-Math.PI / 2, Vector3d.ZAxis);
                    directionOfOffset = directionOfOffset.GetNormal();

                    // Polylinie vor dem bewegen. Diese Linie dient als Sweep Path.
                    var pointsSweepPath = points.First();

                    // Polylinie für das Profil bewegen
                    pointsSweepPath = pointsSweepPath.Add(directionOfOffset.MultiplyBy(currentOffset));


                    // With currentOffset still 0, this list has the same coordinates as points.
                    var pointsProf = points.Select(x => x.Add(directionOfOffset.MultiplyBy(currentOffset))).ToList();

                    // After this step currentOffset is l = 6.
                    currentOffset += l;

                    var move = Matrix3d.Displacement(directionOfOffset.MultiplyBy(l));

                    var profClone = tr.CreateEntity<Polyline>();
                    // Only X and Y of each point are kept, and the elevation comes from the first
                    // point. A 3D path whose Z varies is therefore flattened in this copy.
                    profClone.AddPoints(pointsProf.Select(x => new Point2d(x.X, x.Y)).ToArray());
                    profClone.Elevation = pointsProf.First().Z;


                    Entity solid = null;
                    // The solid is swept with the cloned base entity as its profile: along a 2D
                    // path itself, along a 3D path's points.
                    var profileManager = new ComplexSolidProfileManager(new ComplexSolidProfile(clone));
                    solid = path is Polyline pathPolyline
                        ? CADSolid3dHelper.CreateSolidAlongPath(tr, pathPolyline, profileManager)
                        : CADSolid3dHelper.CreateSolidAlongPath(tr, points.Select(x => x.FromCADPoint()), profileManager);
                    // CreateSolidAlongPath has added the solid to model space already.

                    tr.Commit();
                }
            }
            return;
        }

        /// <summary>
        /// Uses a fixed straight path and six profile types, each created twice. The coll2 copies
        /// are drawn as outlines 3 units below the path start. The coll1 copies are each swept
        /// along a sideways-shifted copy of the path.
        /// </summary>
        public static void AllProfilesTest()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (var tr = doc.StartTransaction())
            {
                ((DBObject)tr.MS).UpgradeOpen();

                // Fixed path from (1,0) to (1,3) at elevation 1.5, giving points (1,0,1.5) and
                // (1,3,1.5).
                var plo = tr.CreateEntity<Polyline>();
                plo.AddPoints(new Point2d[] { new Point2d(1, 0), new Point2d(1, 3) });
                plo.Elevation = 1.5;

                Entity path = plo;

                IEnumerable<Point3d> points = null;
                // path is always this Polyline here, so the Polyline3d branch is not reached in
                // this method.
                if (path is Polyline pll)
                {
                    points = pll.GetPoints().Select(s => s.FromCADPoint().GetWithHeight(pll.Elevation).ToCADPoint());
                }
                else
                {
                    points = ((Polyline3d)path).GetPoints(tr);
                }

                double d = 2;
                Dictionary<object, bool> keyValuePairs = new Dictionary<object, bool>();

                ComplexSolidEntitiesCollection coll1 = new ComplexSolidEntitiesCollection();
                ComplexSolidEntitiesCollection coll2 = new ComplexSolidEntitiesCollection();
                AbwassertechnischeAnlagen anlage = new AbwassertechnischeAnlagen(null);
                Kante kante = new Kante(anlage);
                anlage.Auswahlelement = kante;
                kante.Profil = new Profil(kante);
                kante.Profil.Profilbreite = (int)(d * 1000);

                Pipe pipe = new Pipe(new SewageObjectsCollection(), anlage, null, null);
                var pipeParameters = PipeParameters.CreateCircle(d);
                // Whatever CreateEntityBase puts into coll1 here has no key in keyValuePairs. It
                // is only safe because the coll1 loop guards its lookup with ContainsKey.
                PipeProfileCreators.PipeProfileCircle.Instance.CreateEntityBase(pipeParameters, coll1);

                // Wraps each profile in its own manager. That manager object is both the
                // collection entry and the dictionary key.
                Func<ComplexSolidProfile, ComplexSolidProfileManager> toManager = cx => new ComplexSolidProfileManager(cx);
                ComplexSolidProfile profile;

                profile = TrapezProfil.CreateProfile(d);
                coll1.Add(toManager(profile));
                // keyValuePairs is keyed by each profile's manager. Each profile is created twice,
                // so every key is a distinct instance. A value of true means the outline is turned
                // 180° about Z before use, and only the egg profile keeps its built-in
                // orientation.
                keyValuePairs.Add(coll1.Last(), true);
                profile = TrapezProfil.CreateProfile(d);
                coll2.Add(toManager(profile));
                keyValuePairs.Add(coll2.Last(), true);

                profile = EggProfile.CreateProfile(d);
                coll1.Add(toManager(profile));
                keyValuePairs.Add(coll1.Last(), false);
                profile = EggProfile.CreateProfile(d);
                coll2.Add(toManager(profile));
                keyValuePairs.Add(coll2.Last(), false);

                profile = RectangleProfileClosed.CreateProfile(d);
                coll1.Add(toManager(profile));
                keyValuePairs.Add(coll1.Last(), true);
                profile = RectangleProfileClosed.CreateProfile(d);
                coll2.Add(toManager(profile));
                keyValuePairs.Add(coll2.Last(), true);

                profile = RectangleProfileOpen.CreateProfile(d);
                coll1.Add(toManager(profile));
                keyValuePairs.Add(coll1.Last(), true);
                profile = RectangleProfileOpen.CreateProfile(d);
                coll2.Add(toManager(profile));
                keyValuePairs.Add(coll2.Last(), true);

                profile = RectangleProfilArc.CreateProfile(d);
                coll1.Add(toManager(profile));
                keyValuePairs.Add(coll1.Last(), true);
                profile = RectangleProfilArc.CreateProfile(d);
                coll2.Add(toManager(profile));
                keyValuePairs.Add(coll2.Last(), true);

                profile = CircleProfile.CreateProfile(d);
                coll1.Add(toManager(profile));
                keyValuePairs.Add(coll1.Last(), true);
                profile = CircleProfile.CreateProfile(d);
                coll2.Add(toManager(profile));
                keyValuePairs.Add(coll2.Last(), true);


                double currentOffset = 0;
                // Step between neighbouring profiles: with d = 2 they sit at offsets 0, 4, 8 and
                // so on along directionOfOffset.
                double l = d * 2;

                // Die Richtung senkrecht auf den Wegpunkten.
                var directionOfOffset = points.ElementAt(0).GetVectorTo(points.ElementAt(1));
                directionOfOffset = directionOfOffset.RotateBy(-Math.PI / 2, Vector3d.ZAxis);
                directionOfOffset = directionOfOffset.GetNormal();

                // Lookups below use the manager itself as the key, as entries were added under
                // the manager. This works only if ComplexSolidEntitiesCollection yields items that
                // match those keys.
                foreach (var pc1 in coll2)
                {
                    // Polylinie vor dem bewegen. Diese Linie dient als Sweep Path.
                    var pointsSweepPath = points.First();

                    // Polylinie für das Profil bewegen
                    pointsSweepPath = pointsSweepPath.Add(directionOfOffset.MultiplyBy(currentOffset));
                    // Drops each outline 3 units below the path start. Example: at offset 4 the
                    // outline goes to (5, 0, -1.5).
                    pointsSweepPath = pointsSweepPath.Add(new Vector3d(0, 0, -3));
                    // This indexer throws KeyNotFoundException for an entry without a key. coll2
                    // only holds managers that were registered above.
                    var orientationInverted = keyValuePairs[pc1];
                    var pc = pc1.GetProfile();

                    var baeProfileEntity = pc.BaseProfileEntity;
                    // A half turn about Z through the world origin. It is applied before the
                    // displacement, so the outline turns about its own local origin and only then
                    // moves. Reversing the order would swing it around the origin to the opposite
                    // side.
                    double angle = Math.PI;
                    var axis = Vector3d.ZAxis;
                    var transCenter = new Point3d();
                    var rotation = Matrix3d.Rotation(angle, axis, transCenter);
                    // The displacement is the position vector of pointsSweepPath, which moves the
                    // outline from the origin to that point.
                    var displacement = Matrix3d.Displacement(pointsSweepPath.GetAsVector());
                    if (orientationInverted)
                    {
                        baeProfileEntity.TransformBy(rotation);
                    }
                    baeProfileEntity.TransformBy(displacement);

                    // Inner entities get the same rotation and displacement as the base outline,
                    // so they stay in place relative to it, and each is appended to the drawing.
                    foreach (var innerEntity in pc.InnerEntities)
                    {
                        var ie = innerEntity;
                        if (orientationInverted)
                        {
                            ie.TransformBy(rotation);
                        }
                        ie.TransformBy(displacement);
                        tr.MS.AppendEntity(ie);
                        tr.Tr.AddNewlyCreatedDBObject(ie, true);
                    }

                    currentOffset += l;

                    // The base outline is appended after its inner entities.
                    tr.MS.AppendEntity(baeProfileEntity);
                    tr.Tr.AddNewlyCreatedDBObject(baeProfileEntity, true);

                    // Disposed only after all its entities have been appended to the database.
                    pc.Dispose();
                }

                // Restarts the offsets so the sweeps begin at the path's own position again.
                currentOffset = 0;
                l = d * 2;

                foreach (var pc1 in coll1)
                {
                    var pc = pc1.GetProfile();

                    // Polylinie vor dem bewegen. Diese Linie dient als Sweep Path.
                    var pointsSweepPath = points.First();

                    // Polylinie für das Profil bewegen
                    pointsSweepPath = pointsSweepPath.Add(directionOfOffset.MultiplyBy(currentOffset));
                    // Sweep path for this profile. Example: at offset 4 it runs from (5,0,1.5) to
                    // (5,3,1.5).
                    var pointsProf = points.Select(x => x.Add(directionOfOffset.MultiplyBy(currentOffset))).ToList();

                    currentOffset += l;

                    var profClone = tr.CreateEntity<Polyline>();
                    profClone.AddPoints(pointsProf.Select(x => new Point2d(x.X, x.Y)).ToArray());
                    profClone.Elevation = pointsProf.First().Z;

                    // ContainsKey makes an unregistered entry count as not inverted instead of
                    // throwing.
                    var orientationInverted = keyValuePairs.ContainsKey(pc1) && keyValuePairs[pc1];
                    var baeProfileEntity = pc.BaseProfileEntity;
                    if (orientationInverted)
                    {
                        double angle = Math.PI;
                        var axis = Vector3d.ZAxis;
                        var transCenter = new Point3d();
                        var rotation = Matrix3d.Rotation(angle, axis, transCenter);
                        // Only the rotation is applied here. Unlike the outline loop, there is no
                        // displacement, so the profile is rotated about the world origin where it
                        // was created.
                        baeProfileEntity.TransformBy(rotation);
                        foreach (var item in pc.InnerEntities)
                            item.TransformBy(rotation);
                    }

                    Entity solid = null;
                    // The manager pc1 is passed, not pc, and the sweep runs along the shifted
                    // point list.
                    solid = CADSolid3dHelper.CreateSolidAlongPath(tr, pointsProf.Select(x => x.FromCADPoint()), pc1);
                    // CreateSolidAlongPath has added the solid to model space already.
                    pc.Dispose();
                }

                tr.Commit();
            }
            return;
        }

        /// <summary>
        /// Sweeps every profile produced by eleven profile creators, each at its own sideways
        /// offset. It uses either a picked polyline or a fixed straight one.
        /// </summary>
        public static void All_104_Test()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            PromptKeywordOptions pkOld = new PromptKeywordOptions("Use custom polyline?");
            pkOld.Keywords.Add("Yes");
            pkOld.Keywords.Add("No");
            pkOld.Keywords.Default = "Yes";

            // A result that is not OK ends the test before any transaction is opened.
            PromptResult pkoldres = ed.GetKeywords(pkOld);
            bool customPoly = true;
            if (pkoldres.Status != PromptStatus.OK)
                return;

            // Any keyword other than "Yes" selects the fixed straight path.
            if (pkoldres.StringResult != "Yes")
                customPoly = false;

            using (var tr = doc.StartTransaction())
            {
                ((DBObject)tr.MS).UpgradeOpen();

                Entity path;
                if (customPoly)
                {
                    // Poly - Linie wählen
                    var prOpt = new PromptEntityOptions("Select polyline");
                    prOpt.SetRejectMessage("Not a polyline");
                    prOpt.AddAllowedClass(typeof(Polyline3d), true);
                    prOpt.AddAllowedClass(typeof(Polyline), true);
                    var per = ed.GetEntity(prOpt);

                    // Returning here skips Commit, so nothing from this run is kept.
                    if (per.Status != PromptStatus.OK)
                        return;
                    path = tr.GetObjectWrite<Entity>(per.ObjectId);
                }
                else
                {
                    // Same fixed path as in AllProfilesTest: (1,0) to (1,3) at elevation 1.5.
                    var straightPath = tr.CreateEntity<Polyline>();
                    straightPath.AddPoints(new Point2d[] { new Point2d(1, 0), new Point2d(1, 3) });
                    straightPath.Elevation = 1.5;
                    path = straightPath;
                }

                Entity pline = path;

                IEnumerable<Point3d> points = null;
                if (pline is Polyline pll)
                {
                    points = pll.GetPoints().Select(s => s.FromCADPoint().GetWithHeight(pll.Elevation).ToCADPoint());
                }
                else
                {
                    points = ((Polyline3d)pline).GetPoints(tr);
                }

                double d = 2;
                Dictionary<object, bool> keyValuePairs = new Dictionary<object, bool>();
                List<ComplexSolidEntitiesCollection> ComplexSolidEntitiesCollection = new List<ComplexSolidEntitiesCollection>();
                ComplexSolidEntitiesCollection coll1 = new ComplexSolidEntitiesCollection();
                ComplexSolidEntitiesCollection coll2 = new ComplexSolidEntitiesCollection();
                AbwassertechnischeAnlagen anlage = new AbwassertechnischeAnlagen(null);
                anlage.Objektbezeichnung = "123test";
                anlage.Objektart = (int)Anlagenklasse.KANTE;
                Kante kante = new Kante(anlage);
                anlage.Auswahlelement = kante;
                kante.Profil = new Profil(kante);
                kante.Profil.Profilbreite = (int)(d * 1000);

                Pipe pipe = new Pipe(new SewageObjectsCollection(), anlage, null, null);
                var pipeParameters = new PipeParameters(d);

                // Each creator fills its own collection, and the list keeps them in this order.
                // The loop below gives them offsets in this sequence, eleven in all.
                var c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileCircle.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileEgg.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileMouth.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileRectangleClosed.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileRing.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileRectangleOpen.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileEggUnequal.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileMouthUnequal.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileTrapez.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileTrapezDouble.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);

                c = new ComplexSolidEntitiesCollection();
                PipeProfileCreators.PipeProfileRectangleArc.Instance.CreateEntityBase(pipeParameters, c);
                ComplexSolidEntitiesCollection.Add(c);


                double currentOffset = 0;
                double l = d * 3;

                // Die Richtung senkrecht auf den Wegpunkten.
                var directionOfOffset = points.ElementAt(0).GetVectorTo(points.ElementAt(1));
                directionOfOffset = directionOfOffset.RotateBy(-Math.PI / 2, Vector3d.ZAxis);
                directionOfOffset = directionOfOffset.GetNormal();

                currentOffset = 0;
                // This overwrites the value set above, so the loop steps by d * 2 = 4.
                l = d * 2;


                // The offset advances once per creator, so all entries from one creator share a
                // position.
                foreach (var inds in ComplexSolidEntitiesCollection)
                {
                    // Polylinie vor dem bewegen. Diese Linie dient als Sweep Path.
                    var pointsSweepPath = points.First();

                    // Polylinie für das Profil bewegen
                    pointsSweepPath = pointsSweepPath.Add(directionOfOffset.MultiplyBy(currentOffset));

                    // Built from the points read before the loop. It gives the fixed-path sweep
                    // offsets 0, 4, 8 up to 40 for the eleven collections.
                    var pointsProf = points.Select(x => x.Add(directionOfOffset.MultiplyBy(currentOffset))).ToList();

                    currentOffset += l;

                    if (customPoly)
                    {
                        var move = Matrix3d.Displacement(directionOfOffset.MultiplyBy(l));
                        // The picked polyline is moved before this creator's sweep, so the first
                        // sweep already runs one step (4 units) from the picked position. After
                        // eleven steps the polyline sits 44 units away, and Commit keeps it there.
                        path.TransformBy(move);
                    }

                    var profClone = tr.CreateEntity<Polyline>();
                    profClone.AddPoints(pointsProf.Select(x => new Point2d(x.X, x.Y)).ToArray());
                    profClone.Elevation = pointsProf.First().Z;


                    // Each entry a creator added is processed and swept on its own at the same
                    // offset.
                    foreach (var item in inds)
                    {
                        var pc = item.GetProfile();

                        // keyValuePairs gets no entries in this method, so this is false for every
                        // item and the rotation block does not run.
                        var orientationInverted = keyValuePairs.ContainsKey(item) ? keyValuePairs[item] : false;

                        // The base outline is added to the drawing before any transform, at the
                        // position where the creator made it.
                        tr.MS.AppendEntity(pc.BaseProfileEntity);
                        tr.Tr.AddNewlyCreatedDBObject(pc.BaseProfileEntity, true);

                        var baeProfileEntity = pc.BaseProfileEntity;
                        if (orientationInverted)
                        {
                            double angle = Math.PI;
                            var axis = Vector3d.ZAxis;
                            var transCenter = new Point3d();
                            var rotation = Matrix3d.Rotation(angle, axis, transCenter);
                            baeProfileEntity.TransformBy(rotation);
                            foreach (var innerEntity in pc.InnerEntities)
                                innerEntity.TransformBy(rotation);
                        }

                        // pc is disposed only after the sweep that uses its manager.
                        Entity solid = null;
                        // A picked path is swept as an entity at its current, already moved
                        // position (a 3D one along its points there). The fixed path uses the
                        // shifted point list.
                        if (customPoly)
                            solid = path is Polyline pathPolyline
                                ? CADSolid3dHelper.CreateSolidAlongPath(tr, pathPolyline, item)
                                : CADSolid3dHelper.CreateSolidAlongPath(tr, ((Polyline3d)path).GetPoints(tr).Select(x => x.FromCADPoint()), item);
                        else
                            solid = CADSolid3dHelper.CreateSolidAlongPath(tr, pointsProf.Select(x => x.FromCADPoint()), item);

                        // CreateSolidAlongPath has added the solid to model space already.
                        pc.Dispose();
                    }
                }


                tr.Commit();
            }
            return;
        }

        /// <summary>
        /// Sweeps the profile from funcOuter along a picked polyline. funcOuter is called without a
        /// null check, while funcInner may be null. When rotate is true, both base outlines are
        /// turned half a turn about Z through the world origin before the sweep.
        /// </summary>
        public static void ProfilePipe_Test(Func<ComplexSolidProfile> funcOuter, bool rotate = false, Func<ComplexSolidProfile> funcInner = null)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            // Poly - Linie wählen
            var prOpt = new PromptEntityOptions("");
            prOpt.SetRejectMessage("Not a polyline");

            prOpt.AddAllowedClass(typeof(Polyline3d), true);
            prOpt.AddAllowedClass(typeof(Polyline), true);

            var per = ed.GetEntity(prOpt);

            // This return comes before the transaction is opened.
            if (per.Status != PromptStatus.OK)
                return;


            using (var tr = doc.StartTransaction())
            {
                ((DBObject)tr.MS).UpgradeOpen();

                var path = tr.GetObjectWrite<Entity>(per.ObjectId);


                IEnumerable<Point3d> points = null;
                if (path is Polyline pll)
                {
                    points = pll.GetPoints().Select(s => s.FromCADPoint().GetWithHeight(pll.Elevation).ToCADPoint());
                }
                else
                {
                    points = ((Polyline3d)path).GetPoints(tr);
                }
                var profile = funcOuter();
                // profile2 stays null when funcInner is not given, and every later use goes
                // through ?. or a null check.
                var profile2 = funcInner?.Invoke();


                // useSie is fixed at true, so the sweep branch below always runs.
                bool useSie = true;


                if (rotate)
                {
                    var rotationMatrix = Matrix3d.Rotation(Math.PI, Vector3d.ZAxis, new Point3d());
                    profile.BaseProfileEntity.TransformBy(rotationMatrix);
                    profile2?.BaseProfileEntity.TransformBy(rotationMatrix);
                }

                Entity solid = null;
                if (useSie)
                {
                    // Only the outer profile goes into the manager, so the inner profile is never
                    // swept.
                    var m = new ComplexSolidProfileManager(profile);
                    solid = CADSolid3dHelper.CreateSolidAlongPath(tr, points.Select(x => x.FromCADPoint()), m);
                    m.Dispose();
                }


                // When no solid comes back, both outlines are added to the drawing so the profile
                // can still be seen.
                if (solid != null)
                {
                    // CreateSolidAlongPath has added the solid to model space already.
                    // Once a solid exists, the profile outlines are disposed instead of being
                    // added to the drawing.
                    profile.BaseProfileEntity.Dispose();
                    profile2?.BaseProfileEntity?.Dispose();
                }
                else
                {
                    tr.MS.AppendEntity(profile.BaseProfileEntity);
                    tr.Tr.AddNewlyCreatedDBObject(profile.BaseProfileEntity, true);

                    // profile2 is null here when funcInner was not given.
                    if (profile2 != null)
                    {
                        tr.MS.AppendEntity(profile2.BaseProfileEntity);
                        tr.Tr.AddNewlyCreatedDBObject(profile2.BaseProfileEntity, true);
                    }

                }


                tr.Commit();
            }
            return;
        }

        /// <summary>
        /// Creates the inner egg base outline for size 2 and appends it to the drawing.
        /// </summary>
        public static void EiprofileBase_Test()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            var etityInner = EggProfile.CreateBaseInner(2);

            // Uses the database transaction manager directly. TransactionData wraps it so that Btr
            // is the record that takes the entity.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(doc, tr);
                ((DBObject)data.Btr).UpgradeOpen();
                // The entity was created before the transaction opened and is added to the
                // database only here.
                data.Btr.AppendEntity(etityInner);
                tr.AddNewlyCreatedDBObject(etityInner, true);

                tr.Commit();
            }
        }

        /// <summary>
        /// Sweeps a circle of diameter 1.5 along a fixed three-point path in the XY plane.
        /// </summary>
        public static void HollowPipe_Test()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            using (var tr = doc.StartTransaction())
            {
                // These are MyUtilities points, so they go to CreateSolidAlongPath without
                // FromCADPoint conversion. ToCADPoint turns the first one into the circle centres.
                var points = new List<MyUtilities.Geometry.Point3d>
                {
                    new MyUtilities.Geometry.Point3d(1, 0, 0),
                    new MyUtilities.Geometry.Point3d(2, 2, 0),
                    new MyUtilities.Geometry.Point3d(3, 2, 0),
                };

                // Centred on the path's first point (1,0,0), where the sweep starts.
                var outerCirlce = new Circle()
                {
                    Center = points.First().ToCADPoint(),
                    Diameter = 1.5
                };

                // Diameter 1.5 * 0.9 = 1.35.
                var innerCirlce = new Circle()
                {
                    Center = points.First().ToCADPoint(),
                    Diameter = 1.5 * 0.9
                };

                // The using block disposes the manager right after the sweep, before Commit.
                using (var manager = new ComplexSolidProfileManager(new ComplexSolidProfile(outerCirlce)))
                {
                    CADSolid3dHelper.CreateSolidAlongPath(tr, points, manager);
                }


                tr.Commit();
            }
        }



    }
}
