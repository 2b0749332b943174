/*
 * Draws shaft damage markers in 3D. DrawDamages refills the shared damage filter with the shaft's
 * damages. For each damage at each station it builds a base outline scaled by
 * percentageOfDamageRing: a circle from the radius, or a rectangle from the shaft's Laenge and
 * Breite. The outline is then moved and coloured by the damage's class. Station texts are placed
 * at the station position. For a complete shaft with DrawDamageShaft set, a polyline through all
 * shaft points is added on the highest-object-class layer. DrawShaft is empty.
 */
using Layers = CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Colors;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Shafts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using MyUtilities.Geometry;
using System.Drawing;
using System.Linq;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace CadPlugin.Inventories.Drawers.ShaftDrawers
{
    internal class Shaft3dDrawer : ShaftDrawer
    {
        public Shaft3dDrawer(TransactionData data, SewageObjectColorManager colorManager, DamageTextDrawer damageTxt, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, InventoryManager.CreatedCADEntities createdEntities, bool draw3d)
            : base(data, colorManager, damageTxt, textDef, damageFilter, createdEntities, draw3d)
        {
        }

        public override void DrawDamages(Shaft shaft, ShaftType shaftType)
        {
            // Tracks the maximum DamageClass across every damage of every filtered station.
            var highestClass = DamageClass.ClassNotSet;

            // The filter is shared drawer state, so it is cleared before this shaft's damages are
            // added; otherwise earlier objects' damages would remain.
            DamageFilter.Clear();
            foreach (var s in shaft.GetDamagesCollection())
                DamageFilter.AddDamages(s, s);

            FilteredDrawingData filteredData = DamageFilter.GetFilteredData();

            var layer = Layers.LayerManager.Instance.GetStatusDataLayer(shaft.Abwasser);

            foreach (var station in filteredData.Stations)
            {
                DamageStation damageStation = station.Station;
                // .Value requires every filtered station to map to a shaft position; a null result
                // throws InvalidOperationException.
                PositionVector position = shaft.GetPositionAtStation(damageStation.Distance).Value;
                Point3d point = position.Position.ToCADPoint();

                foreach (SingleDamage damage in damageStation)
                {
                    if (highestClass < damage.DamageClass)
                        highestClass = damage.DamageClass;

                    Entity entity = null;
                    switch (shaftType)
                    {
                        case ShaftDrawer.ShaftType.Circle:
                            // The outline diameter is the shaft diameter scaled; e.g. Radius 0.5
                            // gives 1.0 × percentageOfDamageRing.
                            entity = ShaftDrawer.CreateShaftBase(Tr, ShaftDrawer.ShaftType.Circle, point, shaft.Radius * 2 * ShaftDrawer.percentageOfDamageRing);
                            break;

                        case ShaftDrawer.ShaftType.Rectangle:
                            var shaftSewageObject = ShaftSewageObjectHelper.GetSchacht(shaft.Abwasser);
                            var aggregatedData = ShaftSewageObjectHelper.Get_SMP_Data(shaftSewageObject);
                            // Rectangular outlines scale both the Laenge and the Breite of the
                            // shaft data by the same factor.
                            entity = ShaftDrawer.CreateShaftBase(Tr, ShaftDrawer.ShaftType.Rectangle, point, aggregatedData.Laenge * ShaftDrawer.percentageOfDamageRing, aggregatedData.Breite * ShaftDrawer.percentageOfDamageRing);
                            break;
                    }

                    // The move vector is the station point's coordinates plus the station distance
                    // on Z; e.g. point (10, 20, 5) at distance 1.5 moves the outline by (10, 20,
                    // 6.5).
                    var displacement = Matrix3d.Displacement(point.FromCADPoint().GetAsVector().ToCADVector().Add(new Vector3d(0, 0, damageStation.Distance)));
                    entity.TransformBy(displacement);

                    var clr = ColorManager.DamageColor.GetDamageColor(damage.DamageClass);
                    entity.Color = clr;
                    entity.Layer = layer.Station;
                }

                foreach (var e in DamageTextManager.DrawText(ColorManager.DamageColor, TextSize.DamageText, IsDrawn3d, damageStation, station.Damages, position))
                {
                    e.Layer = layer.Station;
                    CreatedEntities.AddShaftEntity(e);
                }
            }

            if (DrawDamageShaft && shaft.IsShaftComplete)
            {
                var allPoints = shaft.GetAllPoints();
                if (shaft.IsShaftComplete)
                {
                    var shaftColor = ColorAssociations.GetDamageClassColor(highestClass);
                    var polyLine = Tr.CreateEntity<Polyline>();
                    // Points are flattened to 2D and the first point's Z becomes the elevation, so
                    // the polyline lies in one plane at that height.
                    polyLine.AddPoints(allPoints.Select(x => x.ToCADPoint().GetAs2d()).ToArray());
                    polyLine.Elevation = allPoints.First().Z;
                    CreatedEntities.AddShaftEntity(polyLine, true);
                    polyLine.Layer = layer.HighestObjectClass;
                }
            }
        }

        public override void DrawShaft(Shaft shaft, ShaftType shaftType)
        {
        }
    }
}
