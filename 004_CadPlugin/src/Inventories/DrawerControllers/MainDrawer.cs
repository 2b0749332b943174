/*
 * Base class for the drawers that turn one sewage object's geometry into AutoCAD entities, with
 * one subclass per object kind number. When a subclass instance is built, it uses reflection to
 * collect its point drawers from the ".Drawers" namespace next to it, keyed by class name.
 * GetDrawer then maps a point's attribute code to one of those drawers and falls back to "Shared".
 * DrawPointsAsBlockReference and DrawPolygon walk the object's points or polygons, let the chosen
 * point drawer insert a block, resize its attribute text and hand it to
 * drawer.Shaft.CreatedEntities. SharedDrawPipe sends edge chains to drawer.Pipe instead.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Colors;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.Pipes;
using CadPlugin.SewageHelpers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using Isybau2015.ReferenceTables.G;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace CadPlugin.Inventories.DrawerControllers
{
    internal abstract class MainDrawer
    {
        /// <summary>
        /// Class names that may be created as point drawers; a class outside this set is ignored
        /// even if it sits in a drawer namespace. The static constructor fills it once, and every
        /// instance constructor reads it.
        /// </summary>
        private static HashSet<string> allowedDrawerClasses;

        /// <summary>
        /// Point drawers of this instance, keyed by class name, so each key is a name that matched
        /// allowedDrawerClasses.
        /// </summary>
        private Dictionary<string, ICustomDrawer> drawerCollection = new Dictionary<string, ICustomDrawer>();

        static MainDrawer()
        {
            allowedDrawerClasses = new HashSet<string>();

            // Define your drawer class names here
            var drawerNames = new[]
            {
                "DMP", "SMP", "RAP", "LHP", "AP", "NN", "ER", "GA", "RR", "SE", "SBD", "SBW", "KOP", "FLP", "ZLK", "KP", "HP", "GOK",
                "KMP", "PAU", "AV", "RV", "EG", "BA", "ZG", "DR", "GP", "SCH", "AUS", "PU", "WE", "ZIS", "REC", "SIE", "HE", "Shared"
            };

            // Add distinct names to the HashSet for O(1) lookups
            foreach (var drawerName in drawerNames.Distinct()) allowedDrawerClasses.Add(drawerName);
        }

        /// <summary>
        /// Runs for every subclass instance, so each kind gets its own drawer set. Example: an
        /// instance of V_101_09 in namespace ...MainDrawers.V_101_09s searches
        /// ...MainDrawers.V_101_09s.Drawers and picks up NN there. Each matching class needs a
        /// public parameterless constructor and must implement ICustomDrawer, or CreateInstance or
        /// the cast throws.
        /// </summary>
        protected MainDrawer()
        {
            // Reflection to find the allowed drawer classes in the ".Drawers" sub-namespace
            Assembly asm = Assembly.GetExecutingAssembly();
            // Uses the runtime type's namespace, not MainDrawer's, so the search follows the
            // subclass.
            var drawerNs = this.GetType().Namespace + ".Drawers";
            var drawerR = typeof(ICustomDrawer);

            // Filter the types based on the criteria and prepare to instantiate them
            var drawerTypes = DI.LoadableTypes(asm)
                .Where(x => x.IsClass && allowedDrawerClasses.Contains(x.Name) && x.Namespace == drawerNs)
                .ToList();

            // Dynamically create instances of the found types and add to the collection
            foreach (var type in drawerTypes)
            {
                var k = (ICustomDrawer)Activator.CreateInstance(type);
                drawerCollection.Add(type.Name, k);
            }
        }

        /// <summary>
        /// Object kind number this drawer handles; for the subclasses shown it equals the number in
        /// the class name, which MainDrawerManager uses as its key.
        /// </summary>
        public abstract int GeoObjektArt { get; }

        public abstract void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer);

        /// <summary>
        /// An exact class-name match wins; otherwise this kind's "Shared" drawer is used if it has
        /// one; otherwise the result is null, and the drawing loops then draw nothing for that
        /// point. Example: under V_101_36 a code with no class of its own resolves to Shared.
        /// </summary>
        public ICustomDrawer GetDrawer(string s)
        {
            if (drawerCollection.ContainsKey(s)) return drawerCollection[s];
            else if (drawerCollection.ContainsKey("Shared")) return drawerCollection["Shared"];
            else return null;
        }

        /// <summary>
        /// blocks.GetBlockPath picks the block definition from the pair of main drawer type t and
        /// point drawer type subType. The reference is inserted at position with the given
        /// attribute values and optional per-tag colours. Returns null when that pair has no block,
        /// before anything is created.
        /// </summary>
        public static BlockReference CreateBlockReference(TransactionData data, Type t, Type subType, BlockAssociations blocks,
            AbwassertechnischeAnlagen ab, Punkt pt, Point3d position, Dictionary<string, string> attributes, Dictionary<string, Color> attColors = null)
        {
            BlockReference br = null;

            var bI = blocks.GetBlockPath(t, subType);
            if (bI == null) return null;

            var name = bI.Name;
            var p = position;
            br = CADBlockHelper.CreateBlockReference(data.Tr, data.Bt, data.Btr, name, p, attributes, attColors);
            return br;
        }

        /// <summary>
        /// Passes ShaftBlockAttributeNotName as the general size and a per-tag map that holds only
        /// NAME with ShaftBlockAttributeName.
        /// </summary>
        public static void AdjustBlockReferenceAttributes(TransactionData data, BlockReference br, TextSizeDefinitions textDef)
        {
#pragma warning disable S3220
            CADBlockHelper.SetAttributesTextSize(br, data.Tr, textDef.ShaftBlockAttributeNotName, new()
            {
                { "NAME", textDef.ShaftBlockAttributeName } // The attribute that gets its own text size
            });
#pragma warning restore S3220
        }

        /// <summary>
        /// Layer given to the point blocks in DrawPointsAsBlockReference and to the polygon
        /// outlines and markers in DrawPolygon.
        /// </summary>
        protected string GetLayerName(AbwassertechnischeAnlagen ab)
        {
            return LayerManager.Instance.GetMainDataLayer(ab, false);
        }

        /// <summary>
        /// Draws a pipe from its edges and joins all edge endpoints into one point chain for the
        /// middle block. obj must be a Pipe, because both drawer.Pipe calls cast it.
        /// </summary>
        protected static void SharedDrawPipe(SewageObject obj, DrawerManager drawer)
        {
            var ab = obj.Abwasser;
            var geo = ab.Geometrie;
            var points = geo.GeometrieDaten;

            // Point chain along all edges, built so that a shared joint appears once.
            List<MyUtilities.Geometry.Point3d> allpointsOfAllPipes = new List<MyUtilities.Geometry.Point3d>();
            if (points.Kantes != null)
                foreach (var x in points.Kantes)
                {
                    double diameter = 0;
                    PipeSewageObjectHelpers.GetPipeDiameter(ab, ref diameter);

                    drawer.Pipe.DrawPipe((Pipe)obj);

                    var pt = x.Start.GetPoint3d();
                    var pt2 = x.Ende.GetPoint3d();
                    // Example: edges (0,0)-(10,0) and (10,0)-(10,5) give [(0,0),(10,0),(10,5)]. If
                    // the second edge started at (10,1), that start is kept:
                    // [(0,0),(10,0),(10,1),(10,5)].
                    if (allpointsOfAllPipes.Count == 0) allpointsOfAllPipes.Add(pt); // First point
                    else
                    {
                        // A start within 0.0001 of the previous end counts as the same joint and
                        // is dropped.
                        if ((allpointsOfAllPipes.Last().GetVectorTo(pt)).Length > 0.0001)
                            allpointsOfAllPipes.Add(pt);
                    }

                    allpointsOfAllPipes.Add(pt2);
                }
            // The middle block is placed once, from the whole chain, after the edge loop.
            if (points.Kantes != null)
                drawer.Pipe.DrawMiddleBlock((Pipe)obj, allpointsOfAllPipes);
        }

        /// <summary>
        /// Draws one block per point through the point drawer chosen by the point's attribute code.
        /// smpDrawerType names the drawer whose blocks are also registered as attribute blocks. If
        /// it is left null, no block is registered that way, since a drawer's type is never null.
        /// </summary>
        protected void DrawPointsAsBlockReference(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer, Type smpDrawerType = null)
        {
            var ab = obj.Abwasser;
            var geo = ab.Geometrie;
            var geoD = geo.GeometrieDaten;
            var layerName = GetLayerName(obj.Abwasser);
            // Last point that had its own Rechtswert; later points without one borrow its
            // coordinates.
            MyUtilities.Geometry.Point3d lastP = new MyUtilities.Geometry.Point3d();
            var lastIsSet = false;
            foreach (var x in geoD.Punkts)
            {
                var point = x.GetPoint3d();

                // Example: a point with Rechtswert at (5,7,1), followed by one without Rechtswert
                // but with Hochwert 2, draws the second at (5,7,2). Without Hochwert it lands on
                // (5,7,1). Points before the first one with Rechtswert are skipped.
                if (!x.RechtswertIsSet)
                {
                    if (lastIsSet == false) continue;
                    point = lastP;
                    if (x.HochwertIsSet) point = new(point.X, point.Y, x.Hochwert);
                }
                else
                {
                    // Only points with their own Rechtswert update lastP, so a run of unset points
                    // all borrow the same one.
                    lastP = point;
                    lastIsSet = true;
                }

                // Nothing is drawn for drawers that are not ICustomDrawerPunkt, or for unmatched
                // codes when there is no Shared fallback.
                if (GetDrawer(x.PunktattributAbwasser) is ICustomDrawerPunkt drawer_) // use the proper drawer impl.
                {
                    var b = drawer_.Draw(data, obj, x, point.ToCADPoint(), blocks, drawer);
                    // A null block means the drawer produced nothing for this point, so nothing is
                    // registered.
                    if (b == null) continue;
                    b.Layer = layerName;
                    if (drawer_.GetType() == smpDrawerType)
                        drawer.Shaft.CreatedEntities.AddAttributeBlock(b);

                    AdjustBlockReferenceAttributes(data, b, drawer.Shaft.TextSize);
                    drawer.Shaft.CreatedEntities.AddShaftEntity(b);
                }
            }
        }

        /// <summary>
        /// Draws each polygon as a polyline with a block at each corner through the point drawers.
        /// When at least three corner points are known, it also places a marker block carrying the
        /// name and structure type.
        /// </summary>
        protected void DrawPolygon(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
        {
            var ab = obj.Abwasser;
            var geo = ab.Geometrie;
            var geoD = geo.GeometrieDaten;
            var layerName = GetLayerName(obj.Abwasser);
            var centralPoints = new List<Point3d>();
            // Declared outside the polygon loop, so only the first edge of the first polygon with
            // edges adds its start point; later polygons list edge ends only.
            var isFirst = true;
            foreach (var polygon in geoD.Polygone)
            {
                var tupelList = new List<Tuple<Punkt, Point3d>>();
                if (polygon.Kantes != null)
                {
                    foreach (var kante in polygon.Kantes)
                    {
                        if (isFirst)
                        {
                            isFirst = false;
                            var p = kante.Start;
                            tupelList.Add(new Tuple<Punkt, Point3d>(p, p.GetPoint3d().ToCADPoint()));
                        }
                        var pk = kante.Ende;
                        tupelList.Add(new Tuple<Punkt, Point3d>(pk, pk.GetPoint3d().ToCADPoint()));
                    }
                    // Draws one corner block. Unlike DrawPointsAsBlockReference, it leaves the
                    // block's layer unchanged and registers no attribute block.
                    Action<Punkt, Point3d> action = (pk, pt) =>
                    {
                        if (GetDrawer(pk.PunktattributAbwasser) is not ICustomDrawerPunkt drawer_) return;
                        var br = drawer_.Draw(data, obj, pk, pt, blocks, drawer);
                        if (br == null) return;
                        AdjustBlockReferenceAttributes(data, br, drawer.Shaft.TextSize);
                        drawer.Shaft.CreatedEntities.AddShaftEntity(br);
                    };

                    // Every corner is drawn except a last one within 0.01 of the first, which only
                    // closes the ring. Example: 0,0→1,0→1,1→0,1→0,0 gives five entries; the last
                    // equals the first, so four blocks are drawn.
                    for (var i = 0; i < tupelList.Count; i++)
                    {
                        var t = tupelList[i];
                        if (i < tupelList.Count - 1) action(t.Item1, t.Item2);
                        else
                        {
                            var p = tupelList[0].Item2;
                            if (p.GetVectorTo(t.Item2).Length > 0.01)
                                action(t.Item1, t.Item2);
                        }
                    }
                    // Replaced only for polygons with edges, so a polygon without edges reuses the
                    // previous polygon's points for its marker.
                    centralPoints = tupelList.Select(x => x.Item2).ToList();
                }
                var pLine = SewageObjectHelpers.DrawPolygon2d(data, polygon);

                // Outlines with PolygonArt 3 stay open; all others are closed.
                if (polygon.PolygonArt != 3)
                    pLine.Closed = true;
                pLine.Layer = layerName;
                drawer.Shaft.CreatedEntities.AddShaftEntity(pLine, true);

                var centralPointS = centralPoints.Count;
                if (centralPointS > 2)
                {
                    var firstPoint = centralPoints[0];
                    var firstEdge = firstPoint.GetVectorTo(centralPoints[1]);
                    var secondEdge = centralPoints[1].GetVectorTo(centralPoints[2]);
                    // The start plus half of each of the first two edges is the midpoint between
                    // points 0 and 2. Example: (0,0),(4,0),(4,2) gives (0,0)+(2,0)+(0,1) = (2,1).
                    var markerPosition = firstPoint.Add(firstEdge.MultiplyBy(0.5).Add(secondEdge.MultiplyBy(0.5)));

                    var markerAttributes = new Dictionary<string, string>();
                    markerAttributes.Add("NAME", obj.Abwasser.Objektbezeichnung);
                    // A structure is found only when the selection element is a Knoten whose own
                    // selection element is a Bauwerk; otherwise bauwerk is null.
                    var bauwerk = (obj.Abwasser.Auswahlelement as Knoten)?.Auswahlelement as Bauwerk;
                    // Bauwerkstyp is translated through the G400 reference table; a null result
                    // becomes an empty TYPE value.
                    var bauwerkType = G400.Instance.GetValue(bauwerk?.Bauwerkstyp.ToString()) ?? "";
                    markerAttributes.Add("TYPE", bauwerkType);

                    var markerColors = new Dictionary<string, Color>();
                    markerColors.Add("NAME", ColorAssociations.GetEntwaesserungColor(ab.Entwaesserungsart));

                    // Uses the fixed polygon block name rather than GetBlockPath, so the marker
                    // does not depend on point drawer associations.
                    var marker = CADBlockHelper.CreateBlockReference(data.Tr, data.Bt, data.Btr, BlockAssociations.PolygonBlockName, markerPosition, markerAttributes, markerColors);
                    marker.Layer = layerName;
                    drawer.Shaft.CreatedEntities.AddShaftEntity(marker, true);
                }
            }
        }
    }
}
