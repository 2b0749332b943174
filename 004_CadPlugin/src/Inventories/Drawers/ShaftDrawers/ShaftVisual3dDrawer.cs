/*
 * Draws shafts as 3D solids. Each shape starts as a planar base entity placed at the first path
 * point: a circle of the shaft diameter, or a rectangle from Laenge and Breite. That entity is
 * swept along the shaft's points into a Solid3d and then erased. DrawShaft sweeps the full shaft
 * with the object colour onto the main data layer. DrawDamages refills the shared damage filter
 * and sweeps a scaled outline over each damage's length. It also writes station texts and, for a
 * complete shaft with DrawDamageShaft set, wraps the shaft in a cylinder coloured by the highest
 * damage class.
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
using Color = Autodesk.AutoCAD.Colors.Color;

namespace CadPlugin.Inventories.Drawers.ShaftDrawers
{
    internal class ShaftVisual3dDrawer : ShaftDrawer
    {
        public ShaftVisual3dDrawer(TransactionData data, SewageObjectColorManager colorManager, DamageTextDrawer damageTxt, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, InventoryManager.CreatedCADEntities createdEntities)
           : base(data, colorManager, damageTxt, textDef, damageFilter, createdEntities, true)
        {
        }

        public override void DrawDamages(Shaft shaft, ShaftType shaftType)
        {
            // Tracks the maximum DamageClass across all damages of all filtered stations; it sizes
            // and colours the whole-shaft cylinder.
            var highestClass = DamageClass.ClassNotSet;

            // The shared filter is cleared first so that only this shaft's damages are drawn.
            DamageFilter.Clear();
            foreach (var s in shaft.GetDamagesCollection())
                DamageFilter.AddDamages(s, s);

            FilteredDrawingData filteredData = DamageFilter.GetFilteredData();

            var layer = Layers.LayerManager.Instance.GetStatusDataLayer(shaft.Abwasser);

            foreach (var station in filteredData.Stations)
            {
                DamageStation damageStation = station.Station;
                double startDamagePoint = damageStation.Distance;
                // .Value requires each filtered station to map to a shaft position; a null result
                // throws InvalidOperationException.
                PositionVector position = shaft.GetPositionAtStation(startDamagePoint).Value;


                foreach (SingleDamage damage in damageStation)
                {
                    if (highestClass < damage.DamageClass)
                        highestClass = damage.DamageClass;

                    // The sweep path runs from the station over the damage's length; e.g. station
                    // 3 with Length 0.5 takes the shaft points between 3 and 3.5.
                    double endDamagePoint = startDamagePoint + damage.Length;

                    var allPoints = shaft.GetPoints(startDamagePoint, endDamagePoint);
                    Color color = ColorManager.DamageColor.GetDamageColor(damage.DamageClass);
                    Solid3d solid = null;
                    Entity entity = null;

                    switch (shaftType)
                    {
                        case ShaftDrawer.ShaftType.Circle:
                            // The outline sits at the first point of the damage's path, with the
                            // shaft diameter scaled by percentageOfDamageRing.
                            entity = ShaftDrawer.CreateShaftBase(Tr, ShaftDrawer.ShaftType.Circle, allPoints.First().ToCADPoint(), shaft.Radius * 2 * ShaftDrawer.percentageOfDamageRing);
                            break;

                        case ShaftDrawer.ShaftType.Rectangle:
                            var shaftSewageObject = ShaftSewageObjectHelper.GetSchacht(shaft.Abwasser);
                            var aggregatedData = ShaftSewageObjectHelper.Get_SMP_Data(shaftSewageObject);
                            entity = ShaftDrawer.CreateShaftBase(Tr, ShaftDrawer.ShaftType.Rectangle, allPoints.First().ToCADPoint(), aggregatedData.Laenge * ShaftDrawer.percentageOfDamageRing, aggregatedData.Breite * ShaftDrawer.percentageOfDamageRing);
                            break;
                    }
                    solid = CADSolid3dHelper.CreateSolidAlongPath(Tr.GetAsWrapper(), allPoints, new ComplexSolidProfileManager(new ComplexSolidProfile(entity)));
                    // The outline only serves as the sweep profile, so it is erased once the solid
                    // exists.
                    entity.Erase();
                    solid.Color = color;
                    solid.Layer = layer.Station;
                }

                foreach (var t in DamageTextManager.DrawText(ColorManager.DamageColor, TextSize.DamageText, IsDrawn3d, damageStation, station.Damages, position))
                {
                    t.Layer = layer.Station;
                    CreatedEntities.AddShaftEntity(t);
                }
            }

            if (DrawDamageShaft && shaft.IsShaftComplete)
            {
                var allPoints = shaft.GetAllPoints();
                // The cylinder diameter comes from the shaft diameter (Radius × 2) and the highest
                // class. With ClassNotSet, the class colour is then replaced by yellow.
                var shaftDamageDiameter = DamageRingSize.GetRingDiamaterForCompletePipe(shaft.Radius * 2, highestClass);
                Solid3d collarSolid = CADSolid3dHelper.CreateCylinderAlongPath(Tr.GetAsWrapper(), allPoints, shaftDamageDiameter);
                collarSolid.Color = ColorAssociations.GetDamageClassColor(highestClass);
                collarSolid.Layer = layer.HighestObjectClass;
                if (highestClass == DamageClass.ClassNotSet)
                    collarSolid.Color = Color.FromColor(System.Drawing.Color.Yellow);
            }
        }

        public override void DrawShaft(Shaft shaft, ShaftType shaftType)
        {
            // The first point anchors the base outline, while the sweep follows all the points.
            var allPoints = shaft.GetAllPoints();
            Solid3d solid = null;
            Entity entity = null;

            switch (shaftType)
            {
                case ShaftDrawer.ShaftType.Circle:
                    entity = ShaftDrawer.CreateShaftBase(Tr, ShaftDrawer.ShaftType.Circle, allPoints.First().ToCADPoint(), shaft.Radius * 2);
                    break;

                case ShaftDrawer.ShaftType.Rectangle:
                    var shaftSewageObject = ShaftSewageObjectHelper.GetSchacht(shaft.Abwasser);
                    var aggregatedData = ShaftSewageObjectHelper.Get_SMP_Data(shaftSewageObject);
                    entity = ShaftDrawer.CreateShaftBase(Tr, ShaftDrawer.ShaftType.Rectangle, allPoints.First().ToCADPoint(), aggregatedData.Laenge, aggregatedData.Breite);
                    break;
            }

            // The swept solid keeps the outline's shape at full shaft size, unlike the scaled
            // damage outlines.
            solid = CADSolid3dHelper.CreateSolidAlongPath(Tr.GetAsWrapper(), allPoints, new ComplexSolidProfileManager(new ComplexSolidProfile(entity)));
            entity.Erase();

            solid.Color = ColorManager.ObjectColor.GetObjectColor();
            CreatedEntities.AddShaftEntity(solid, true);

            var layerName = Layers.LayerManager.Instance.GetMainDataLayer(shaft.Abwasser);
            solid.Layer = layerName;
        }
    }
}
