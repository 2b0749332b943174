/*
 * Builds 3D solids for a pipe and its damages inside an AutoCAD transaction. DrawPipe sweeps the
 * pipe's cross-section profile along all its points, colours the solids and puts them on the main
 * data layer. It then adds a label sized with the profile's total width, and an arrow when
 * IsArrowDrawn is set. DrawDamages refills the shared damage filter with this pipe's damages and
 * inserts blocks for two damage codes. It sweeps a ring sized by damage class over each drawn
 * damage, writes station texts, and may sweep a ring over the whole pipe coloured by the highest
 * class seen. Both methods get their solids from DrawComplexSolids, which picks the profile shape
 * from the pipe's Isybau2015 data.
 */
using Layers = CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.Colors;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.DataDrawers.Drawers.Linetypes;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Pipes;
using CadPlugin.Sewage.Pipe3dProfiles;
using MyUtilities.Geometry;
using System.Collections.Generic;
using System.Linq;
using Isybau2015Klassifizierung = Isybau2015.Isybau2015.ReferenceTableEnums;

namespace CadPlugin.Inventories.Drawers.PipeDrawers
{
    /// <summary>
    /// Pipe drawer that reports itself as drawn in visual 3D and always draws pipe labels; the base
    /// constructor receives true as its last argument.
    /// </summary>
    internal class PipeVisual3dDrawer : PipeDrawer
    {
        public override bool DrawPipeLabel
        {
            get { return true; }
        }

        public override bool IsDrawnVisual3d
        {
            get { return true; }
        }

        public PipeVisual3dDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, InventoryManager.CreatedCADEntities createdEntities)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, true)
        {
        }

        /// <summary>
        /// Sweeps one solid per profile entity along points. totalPipeWidth is overwritten only
        /// when the profile creator succeeds, so callers pass in a fallback (the pipe diameter)
        /// that survives otherwise. When CreateEntityBase fails, the list comes back empty and
        /// nothing is drawn.
        /// </summary>
        private List<Solid3d> DrawComplexSolids(Pipe pipe, double diameter, IEnumerable<Point3d> points, ref double totalPipeWidth)
        {
            Isybau2015Klassifizierung.S104_Profiltyp profileType = Isybau2015Klassifizierung.S104_Profiltyp.AndersnotierterQuerschnittToDo;
            // The cast yields null when the selected element is not a Kante, which the
            // null-conditional chain below turns into the default profile type.
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante kante = pipe.Abwasser.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante;
            try
            {
                // The nullable cast lets a missing Kante or Profil fall through to
                // AndersnotierterQuerschnittToDo; an exception while reading Profilart is
                // swallowed, so the default type also stays in that case.
                profileType = (Isybau2015Klassifizierung.S104_Profiltyp?)kante?.Profil?.Profilart ?? Isybau2015Klassifizierung.S104_Profiltyp.AndersnotierterQuerschnittToDo;
            }
            catch
            {
            }

            IPipeProfileCreator profileCreator = Pipe3dProfileManager.GetProfile(profileType);

            List<Solid3d> retSolids = new List<Solid3d>();
            // The profile collection is disposed when the using block ends, while the solids swept
            // from it are kept in retSolids and returned.
            using (ComplexSolidEntitiesCollection col = new ComplexSolidEntitiesCollection())
            {
                var pipeParams = new PipeParameters(diameter);
                if (profileCreator.CreateEntityBase(pipeParams, col))
                {
                    totalPipeWidth = profileCreator.GetBaseTotalWidth(pipeParams);
                    foreach (var profilemngr in col)
                    {
                        var solid = CADSolid3dHelper.CreateSolidAlongPath(Tr.GetAsWrapper(), points, profilemngr);
                        retSolids.Add(solid);
                    }
                }
            }

            return retSolids;
        }

        /// <summary>
        /// highestClass becomes the maximum DamageClass over every damage in every filtered
        /// station, including damages whose IsDrawn is false. It later sets the size and colour of
        /// the whole-pipe ring.
        /// </summary>
        public override void DrawDamages(Pipe pipe)
        {
            var highestClass = DamageClass.ClassNotSet;

            // The filter is drawer state shared across objects, so it is cleared first; without
            // this, damages of a previously drawn object would be drawn again on this pipe.
            DamageFilter.Clear();
            foreach (var s in pipe.GetDamagesCollection())
                DamageFilter.AddDamages(s, s);
            FilteredDrawingData filteredData = DamageFilter.GetFilteredData();
            var layer = Layers.LayerManager.Instance.GetStatusDataLayer(pipe.Abwasser);

            foreach (var station in filteredData.Stations)
            {
                DamageStation damageStation = station.Station;
                double startDamagePoint = damageStation.Distance;
                PositionVector? position = pipe.GetPositionAtDistance(startDamagePoint);

                foreach (SingleDamage damage in damageStation)
                {
                    if (highestClass < damage.DamageClass)
                        highestClass = damage.DamageClass;

                    // Block insertion does its own position lookup before the IsDrawn check, so
                    // BCA and BCC blocks are inserted even for damages that are not drawn as
                    // solids.
                    var damageStationTemp = pipe.GetPositionAtDistance(damageStation.Distance);
                    if (damageStationTemp.HasValue)
                    {
                        switch (damage.Code)
                        {
                            case "BCA":
                                InsertBlockBCA(damageStation, pipe, damage, damageStationTemp.Value);
                                break;

                            case "BCC":
                                InsertBlockBCC(damageStation, pipe, damage, damageStationTemp.Value);
                                break;

                            default:
                                break;
                        }
                    }

                    if (!damage.IsDrawn)
                        continue;
                    // A station with no position on the pipe has no course to draw along.
                    if (!position.HasValue)
                        continue;
                    // The ring covers the damage's own length from its station; e.g. a damage at
                    // station 12.5 with Length 2 is swept over the pipe points between 12.5 and
                    // 14.5.
                    double endDamagePoint = startDamagePoint + damage.Length;
                    List<Point3d> points = pipe.GetPoints(startDamagePoint, endDamagePoint).ToList();

                    Color color = ColorManager.DamageColor.GetDamageColor(damage.DamageClass);
                    // The ring diameter is derived from the pipe diameter and the damage's class,
                    // and is passed to DrawComplexSolids as the profile diameter instead of the
                    // pipe diameter.
                    var dmgRingSize = DamageRingSize.GetRingDiameterForDamage(pipe.Diameter, damage.DamageClass);
                    var addWidth = pipe.Diameter;
                    var solids = DrawComplexSolids(pipe, dmgRingSize, points, ref addWidth);
                    solids.ForEach(x =>
                    {
                        x.Color = color;
                        x.Layer = layer.Station;
                        CreatedEntities.AddPipeEntity(x, true);
                    });
                }

                // Texts are written once per station, after all its damages, for the whole set of
                // the station's filtered damages, and only when the station maps to a position on
                // the pipe.
                if (position.HasValue)
                {
                    foreach (var t in DamageTextManager.DrawText(ColorManager.DamageColor, TextSize.DamageText, IsDrawn3d, damageStation, station.Damages, position.Value))
                    {
                        t.Layer = layer.Station;
                        CreatedEntities.AddPipeEntity(t);
                    }
                }
            }

            // The whole-pipe ring is drawn only for a complete pipe. Its size comes from the
            // highest class. When no damage raised the class above ClassNotSet, the solids are
            // repainted yellow after the class colour is set.
            if (DrawDamagePipe && pipe.IsPipeComplete)
            {
                var staionPoints = pipe.GetPoints(0, pipe.Length);
                var addWidth = pipe.Diameter;
                var dmgRingSizeComplet = DamageRingSize.GetRingDiamaterForCompletePipe(pipe.Diameter, highestClass);

                var solids = DrawComplexSolids(pipe, dmgRingSizeComplet, staionPoints, ref addWidth);
                solids.ForEach(solid =>
                {
                    solid.Color = ColorAssociations.GetDamageClassColor(highestClass);
                    solid.Layer = layer.HighestObjectClass;
                    if (highestClass == DamageClass.ClassNotSet)
                        solid.Color = Color.FromColor(System.Drawing.Color.Yellow);

                    CreatedEntities.AddPipeEntity(solid, true);
                });
            }
        }

        /// <summary>
        /// An incomplete pipe draws nothing at all, including no label and no arrow.
        /// </summary>
        public override void DrawPipe(Pipe pipe)
        {
            if (!pipe.IsPipeComplete)
                return;

            List<Point3d> points = pipe.GetAllPoints().ToList();

            // ad starts as the diameter and is replaced by the profile's total width when a
            // profile is built; the label drawer receives that width.
            var ad = pipe.Diameter;
            List<Solid3d> solids = DrawComplexSolids(pipe, pipe.Diameter, points, ref ad);

            Color color = ColorManager.ObjectColor.GetObjectColor();
            string layerName = Layers.LayerManager.Instance.GetMainDataLayer(pipe.Abwasser, false);
            solids.ForEach(x =>
            {
                x.Color = color;
                x.Layer = layerName;
                CreatedEntities.AddPipeEntity(x);
            });

            if (DrawPipeLabel)
            {
                //draw pipe label here (along the path)
                foreach (var e in PipeLabelDrawer.DrawLabels(Tr, pipe, TextSize.PipeTextSize, true, ad))
                {
                    e.Layer = layerName;
                    CreatedEntities.AddPipeEntity(e);
                }
            }

            if (IsArrowDrawn)
                DrawArrow(pipe);
        }
    }
}
