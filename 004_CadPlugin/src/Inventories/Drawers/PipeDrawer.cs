/*
 * Abstract base for drawing sewer pipes into the open drawing. It keeps the transaction, colour,
 * linetype, damage-text, filter, text-size and created-entity collaborators passed to its
 * constructor, and derived drawers implement DrawPipe and DrawDamages on top of them. The
 * constructor loads linetypes and three external block definitions into the database. The helpers
 * here then insert references to those blocks: an attributed data block at the pipe's length
 * midpoint, and connection and bend blocks at damage positions. Each entity they create is
 * appended to the shared transaction's block table record, registered with CreatedEntities and put
 * on a layer supplied by LayerManager.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;

using MyUtilities.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using CadPlugin.Common;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.DataDrawers.Damages;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.Sanierung;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Drawers.PipeDrawers;
using CadPlugin.Inventories.Drawers.ShaftDrawers;
using CadPlugin.Inventories.DataDrawers.Drawers.Linetypes;
using CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using CadPlugin.Inventories.Linetypes;
using CadPlugin.Inventories.Pipes;
using CadPlugin.Inventories.Shafts;

using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;
using static CadPlugin.Inventories.InventoryManager;


using MyUtilities.Extensions;

namespace CadPlugin.Inventories.Drawers
{
    abstract class PipeDrawer
    {
        public TransactionData Tr { get; private set; }
        public SewageObjectColorManager ColorManager { get; private set; }
        public PipeLinetype PipeLinetypeManager { get; private set; }
        public DamageTextDrawer DamageTextManager { get; private set; }

        public bool DrawDamagePipe { get; set; } = true;
        public DamageDrawerFilter DamageFilter { get; private set; }
        public TextSizeDefinitions TextSize { get; private set; }
        public CreatedCADEntities CreatedEntities { get; private set; }
        public bool IsDrawn3d { get; private set; }
        /// <summary>
        /// Virtual so a derived drawer can report visual 3D output; the base class reports false.
        /// </summary>
        public virtual bool IsDrawnVisual3d { get { return false; } }

        /// <summary>
        /// Lineweight defaults exposed to callers and derived drawers: 0.50 mm, 1.20 mm and 0.80 mm
        /// respectively, each replaceable through its setter.
        /// </summary>
        public LineWeight PipeHighestDamageWeight { get; set; } = LineWeight.LineWeight050;
        public LineWeight PipeDamageLineWeight { get; set; } = LineWeight.LineWeight120;
        public LineWeight PipeDamageWeight { get; set; } = LineWeight.LineWeight080;

        public bool IsArrowDrawn { get; set; }
        private bool IsInitialized = false;
        /// <summary>
        /// Stores the collaborators as given, then loads resources through data.Tr into data.Db, so
        /// the transaction data must already be open on the target database when a drawer is built.
        /// </summary>
        public PipeDrawer(TransactionData data,
                          SewageObjectColorManager pipeColor,
                          PipeLinetype pipeLinetype,
                          DamageTextDrawer dmgText,
                          TextSizeDefinitions textDef,
                          DamageDrawerFilter damageFilter,
                          CreatedCADEntities createdEntities,
                          bool drawIn3d)
        {
            Tr = data;
            ColorManager = pipeColor;
            DamageTextManager = dmgText;
            PipeLinetypeManager = pipeLinetype;
            DamageFilter = damageFilter;
            TextSize = textDef;
            CreatedEntities = createdEntities;
            IsDrawn3d = drawIn3d;
            if (!IsInitialized)
            {
                IsInitialized = true;
                // Linetypes and the three blocks named by the constants below are loaded here so
                // that the later CreateBlockReference calls can find their definitions in the
                // block table.
                LinetypeManager.LoadLinetypes(data.Tr, data.Db);
                // The block files are looked up in a subfolder of the machine's common program
                // files folder.
                var originalPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\TALNORIO Blöcke\";
                CADBlockHelper.LoadBlockFromOutside(data.Db, originalPath, BlockNameBCA);
                CADBlockHelper.LoadBlockFromOutside(data.Db, originalPath, BlockNameBCC);
                CADBlockHelper.LoadBlockFromOutside(data.Db, originalPath, BlockNamePipeMiddle);
            }

            // Arrows are on by default for every new drawer; callers can switch them off through
            // the public setter.
            IsArrowDrawn = true;
        }

        /// <summary>
        /// Stays null until SetSingleLineDrawer is called, so derived code that uses it depends on
        /// that call having been made first.
        /// </summary>
        protected PipeSingleLineDrawer singleLineDrawer = null;

        public abstract bool DrawPipeLabel { get; }
        /// <summary>
        /// Rejects null, so once this has been called singleLineDrawer can no longer be null.
        /// </summary>
        public void SetSingleLineDrawer(PipeSingleLineDrawer singleDrawer)
        {
            if (singleDrawer == null) throw new ArgumentNullException("SingleLine drawer can't be null!");
            singleLineDrawer = singleDrawer;
        }


        public abstract void DrawDamages(Pipe pipe);
        public abstract void DrawPipe(Pipe pipe);


        /// <summary>
        /// These names must match the block definitions loaded in the constructor; BCA and BCC are
        /// used by InsertBlockBCA and InsertBlockBCC, and the data block by DrawMiddleBlock.
        /// </summary>
        public static readonly string BlockNameBCA = "Anschlusspunkt_Rohr_BCA";
        public static readonly string BlockNameBCC = "Rohr_Knickpunkt_BCC";
        public static readonly string BlockNamePipeMiddle = "Rohr_Daten";

        /// <summary>
        /// Draws a flow arrow as a two-vertex polyline that tapers from 0.8 × diameter to zero, is
        /// centred on the pipe's 2D midpoint and points from start toward end. For a 10-unit pipe
        /// of diameter 0.3 the arrow is 0.45 long, runs from 4.775 to 5.225 along the pipe and is
        /// 0.24 wide at its base.
        /// </summary>
        protected virtual void DrawArrow(Pipe pipe)
        {
            Polyline ln = new Polyline();
            Tr.Btr.AppendEntity(ln);
            Tr.Tr.AddNewlyCreatedDBObject(ln, true);
            ln.Color = this.ColorManager.ObjectColor.GetObjectColor();


            double diameter = pipe.Diameter;
            // Both the base width and the arrow length scale with the pipe diameter.
            double length = diameter * 0.8;
            double arrowLength = diameter * 1.5;

            Vector3d nDir = pipe.StartPoint.GetVectorTo(pipe.EndPoint);
            Vector2d dir = nDir.GetAs2d();
            Vector2d unitDir = dir.GetUnitVector();
            // Distance along the pipe from the start point to the arrow's base: half the pipe's 2D
            // length minus half the arrow length, which centres the arrow on the midpoint.
            Vector2d shiftVector = unitDir.Multiply(dir.Length / 2d).Subtract(unitDir.Multiply(arrowLength / 2d));
            Point2d pointLength = pipe.StartPoint.GetAs2d().Add(shiftVector);
            Point2d endPoint2 = pointLength.Add(unitDir.Multiply(arrowLength));

            // Both vertices are inserted at index 0, so pointLength ends up as vertex 0 and
            // endPoint2 as vertex 1. The start width on vertex 0 therefore makes pointLength the
            // wide base and endPoint2 the tip.
            ln.AddVertexAt(0, CADGraphicsConverter.ToCADPoint(endPoint2), 0, 0, 0);
            ln.AddVertexAt(0, CADGraphicsConverter.ToCADPoint(pointLength), 0, length, 0);

            this.CreatedEntities.AddPipeEntity(ln);

            var layer = LayerManager.Instance.GetMainDataLayer(pipe.Abwasser);
            ln.Layer = layer;


            // The polyline is built from 2D points, so its height comes from Elevation, here the
            // mean of the two end heights.
            ln.Elevation = (pipe.StartPoint.Z + pipe.EndPoint.Z) / 2d;
        }


        /// <summary>
        /// Walks the segments to find the point at half the 3D length, plus the unit direction of
        /// the segment holding it; the full length is returned through totalLength. Example:
        /// (0,0,0), (3,0,0), (3,4,0) gives lengths 3 and 4, a total of 7 and a middle at 3.5. That
        /// lies 0.5 into the second segment, so the result is (3,0.5,0) with direction (0,1,0).
        /// With fewer than two points neither loop runs, totalLength is 0 and a default
        /// PositionVector is returned.
        /// </summary>
        public PositionVector FindMiddle(List<Point3d> points, ref double totalLength)
        {
            PositionVector pos = new PositionVector();

            List<double> lengths = new List<double>();
            List<Vector3d> directions = new List<Vector3d>();

            for (int i = 0; i < points.Count - 1; i++)
            {
                Point3d p1 = points[i];
                var dv = p1.GetVectorTo(points[i + 1]);
                lengths.Add(dv.Length);
                directions.Add(dv);
            }
            totalLength = lengths.Sum();
            double middleLength = totalLength / 2;
            double currentLength = 0;

            for (int i = 0; i < points.Count - 1; i++)
            {
                double leftLength = middleLength - currentLength;
                double currentItemLength = lengths[i];
                // The first segment long enough to cover the remaining distance holds the
                // midpoint; leftLength is how far into that segment it lies.
                if (leftLength <= currentItemLength)
                {
                    pos = new PositionVector();
                    pos.Direction = directions[i].GetUnitVector();
                    Point3d p1 = points[i];
                    pos.Position = p1.Add(pos.Direction.Multiply(leftLength));
                    break;
                }
                currentLength += lengths[i];
            }


            return pos;
        }

        /// <summary>
        /// Inserts the pipe data block at the length midpoint of points and fills its attributes
        /// from the pipe's master and inspection data. It returns null for fewer than two points;
        /// otherwise it returns the new reference on the pipe's main data layer.
        /// </summary>
        public BlockReference DrawMiddleBlock(Pipe p, List<Point3d> points)
        {
            if (points.Count < 2) return null;
            double totalLength = 0;
            var pos = FindMiddle(points, ref totalLength);
            var stammDaten = p.Abwasser;
            var position = pos.Position.ToCADPoint();
            var dict = new Dictionary<string, string>();
            dict.Add("NAME", stammDaten.Objektbezeichnung);
            dict.Add("STATUS", stammDaten.Status.ToString() + " - " + Isybau2015.ReferenceTables.G.G105.Instance.GetValue(p.Abwasser.Status.ToString()));
            var owner = p.Abwasser?.GetOwner();
            // BETREIBER is left out entirely, not set empty, when the pipe has no owner.
            if (owner != null) dict.Add("BETREIBER", owner);
            var inspectionDate = p?.Inspizierte?.OptischeInspektion?.Inspektionsdatum;
            var inspectionDateUpsStream = p?.InspizierteUpstream?.OptischeInspektion?.Inspektionsdatum;
            string date = "";
            // When both inspections are dated the later date is shown, with the upstream one
            // winning a tie. When only one is dated, that one is shown; with neither, DATE-INSP is
            // an empty string.
            if (inspectionDate != null && inspectionDateUpsStream != null)
            {
                if (inspectionDate.Value.CompareTo(inspectionDateUpsStream) > 0) date = p.Inspizierte.OptischeInspektion.InspektionsdatumFormatted;
                else date = p.InspizierteUpstream.OptischeInspektion.InspektionsdatumFormatted;
            }
            else if (inspectionDate != null || inspectionDateUpsStream != null)
            {
                if (inspectionDate != null) date = p.Inspizierte.OptischeInspektion.InspektionsdatumFormatted;
                else date = p.InspizierteUpstream.OptischeInspektion.InspektionsdatumFormatted;
            }
            dict.Add("DATE-INSP", date);
            dict.Add("ART", p.Abwasser.Entwaesserungsart);
            // Auswahlelement is cast directly to Kante, so this throws unless the pipe's master
            // data describes an edge object.
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante kante = (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante)p.Abwasser.Auswahlelement;
            dict.Add("TYPE", Isybau2015.ReferenceTables.G.G200.Instance.GetValue(kante.KantenTyp.ToString()));
            string funktion = "";
            // KantenTyp 0 to 3 selects the edge subtype and its reference table, and the function
            // is written as "code - meaning". Any other value, or a null subtype, leaves FUNKTION
            // empty.
            switch (kante.KantenTyp)
            {
                case 0:
                    var htg = (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltung)kante.Auswahlelement;
                    if (htg != null)
                    {
                        int? htgTyp = htg?.HaltungsFunktion;
                        funktion = $"{htgTyp} - {Isybau2015.ReferenceTables.G.G201.Instance.GetValue(htgTyp.ToString())}";
                    }
                    break;
                case 1:
                    var leit = (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Leitung)kante.Auswahlelement;
                    if (leit != null)
                    {
                        int? leitTyp = leit?.LeitungsFunktion;
                        funktion = $"{leitTyp} - {Isybau2015.ReferenceTables.G.G202.Instance.GetValue(leitTyp.ToString())}";
                    }
                    break;
                case 2:
                    var rinn = (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Rinne)kante.Auswahlelement;
                    if (rinn != null)
                    {
                        int? rinnTyp = rinn?.RinnenFunktion;
                        funktion = $"{rinnTyp} - {Isybau2015.ReferenceTables.G.G203.Instance.GetValue(rinnTyp.ToString())}";
                    }
                    break;
                case 3:
                    var geri = (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Gerinne)kante.Auswahlelement;
                    if (geri != null)
                    {
                        int? geriTyp = geri?.GerinnerFunktion;
                        funktion = $"{geriTyp} - {Isybau2015.ReferenceTables.G.G204.Instance.GetValue(geriTyp.ToString())}";
                    }
                    break;
            }
            dict.Add("FUNKTION", funktion);

            // PROFIL-ART is only added when the edge has a profile.
            if (kante.Profil != null)
            {
                string profilTyp = $"{kante.Profil.Profilart} - {Isybau2015.ReferenceTables.G.G205.Instance.GetValue(kante.Profil.Profilart.ToString())}";
                dict.Add("PROFIL-ART", profilTyp);
            }
            // The 3D length is the summed segment length found by FindMiddle, written to three
            // decimals.
            dict.Add("3D-LAENGE", totalLength.ToStringInvariant(3));
            Shaft startShaft = null, endShaft = null;
            // The 2D length is the plan distance between the shaft centres and is only added when
            // both end shafts are found. For example, centres at (0,0) and (30,40) give 50.00
            // whatever their heights.
            if (p.GetStartEndShaft(ref startShaft, ref endShaft))
            {
                double length2d = startShaft.Center.GetAs2d().GetVectorTo(endShaft.Center.GetAs2d()).Length;
                dict.Add("2D-LAENGE", length2d.ToStringInvariant(2));
            }
            // Only the NAME attribute gets an explicit colour, the drawer's object colour.
            var colorDict = new Dictionary<string, Color>();
            Color objectColor = this.ColorManager.ObjectColor.GetObjectColor();
            colorDict.Add("NAME", objectColor);
            Autodesk.AutoCAD.Geometry.Point3d blockPos = position;
            var blr_Sml = CADBlockHelper.CreateBlockReference(Tr.Tr, Tr.Bt, Tr.Btr, BlockNamePipeMiddle, blockPos, dict, colorDict);
            CADBlockHelper.SetAttributesTextSize(blr_Sml, Tr.Tr, this.TextSize.PipeTextSize);
            this.CreatedEntities.AddPipeEntity(blr_Sml);
            var layer = LayerManager.Instance.GetMainDataLayer(p.Abwasser);
            blr_Sml.Layer = layer;

            return blr_Sml;
        }

        /// <summary>
        /// Inserts a connection block at pos, labelled with height, connection kind, open or closed
        /// state, channel type, diameter from Q1 and inspection date. dmg must be a
        /// SingleDamagePipe or the cast throws. The block goes on the Station layer of the pipe's
        /// status layers.
        /// </summary>
        protected void InsertBlockBCA(DamageStation st, Pipe pipe, SingleDamage dmg, PositionVector pos)
        {
            var Data = new Dictionary<string, string>();
            Data.Add("HOEHE", pos.Position.Z.ToStringInvariant(2));
            Data.Add("TYPE", "BCA");
            var damagePipe = (SingleDamagePipe)dmg;
            var rZustand = damagePipe.rZustand;


            // Only "A" gives Abzweiger; any other value, including a missing condition record,
            // gives Stutzen. Likewise "A" maps to Offen and everything else to Geschlossen.
            var ch1 = rZustand?.Charakterisierung1 == "A" ? "Abzweiger" : "Stutzen";

            ch1 = ch1 ?? "";
            Data.Add("ARTANSCHLUSS", ch1);

            var ch2 = rZustand?.Charakterisierung2 == "A" ? "Offen" : "Geschlossen";

            var art = "NOT SET";
            var artRohr = pipe.Inspizierte?.OptischeInspektion?.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung;
            // The channel type comes from the pipe's own inspection when that is a Rohrleitung,
            // otherwise from the upstream inspection, otherwise it is an empty string.
            art = artRohr?.RGrunddaten?.Kanalart;
            if (art == null)
            {
                art = (pipe.InspizierteUpstream?.OptischeInspektion?.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung)?.RGrunddaten?.Kanalart ?? "";
            }

            Data.Add("ART", art);

            Data.Add("CH2", ch2);
            Data.Add("DURCHMESSER", dmg.Q1?.Trim() ?? "");

            // The pipe's own inspection date takes precedence over the upstream one; unlike
            // DrawMiddleBlock, the two dates are not compared.
            var inspectionDate = pipe.Inspizierte?.OptischeInspektion?.InspektionsdatumFormatted;
            inspectionDate = inspectionDate ?? pipe.InspizierteUpstream?.OptischeInspektion?.InspektionsdatumFormatted;

            Data.Add("DATE-INSP", inspectionDate ?? "");

            Point3d position = pos.Position;

            var blr_Abz = CADBlockHelper.CreateBlockReference(Tr.Tr, Tr.Bt, Tr.Btr, BlockNameBCA, position.ToCADPoint(), Data);
            CADBlockHelper.SetAttributesTextSize(blr_Abz, Tr.Tr, this.TextSize.PipeTextSize);
            this.CreatedEntities.AddPipeEntity(blr_Abz);
            var layer = LayerManager.Instance.GetStatusDataLayer(pipe.Abwasser);
            blr_Abz.Layer = layer.Station;
        }
        /// <summary>
        /// Inserts a bend block at pos with height, side (A Links, B Rechts), vertical direction (A
        /// Oben, B Unten) and angle taken from Q1. Codes are trimmed first, and unknown or missing
        /// codes give empty attributes. It uses the same date fallback and Station layer as
        /// InsertBlockBCA.
        /// </summary>
        protected void InsertBlockBCC(DamageStation st, Pipe pipe, SingleDamage dmg, PositionVector pos)
        {
            var Data = new Dictionary<string, string>();
            Data.Add("HOEHE", pos.Position.Z.ToStringInvariant(2));
            Data.Add("TYPE", "BCC");

            var ch1 = "";
            var ch2 = "";
            switch (dmg.Ch1?.Trim() ?? "")
            {
                case "A":
                    ch1 = "Links";
                    break;
                case "B":
                    ch1 = "Rechts";
                    break;
            }
            switch (dmg.Ch2?.Trim() ?? "")
            {
                case "A":
                    ch2 = "Oben";
                    break;
                case "B":
                    ch2 = "Unten";
                    break;
            }
            Data.Add("CH1", ch1);
            Data.Add("CH2", ch2);
            Data.Add("WINKEL", dmg.Q1?.Trim() ?? "");

            var inspectionDate = pipe.Inspizierte?.OptischeInspektion?.InspektionsdatumFormatted;
            inspectionDate = inspectionDate ?? pipe.InspizierteUpstream?.OptischeInspektion?.InspektionsdatumFormatted;

            Data.Add("DATE-INSP", inspectionDate ?? "");

            Point3d position = pos.Position;

            var blr_knd = CADBlockHelper.CreateBlockReference(Tr.Tr, Tr.Bt, Tr.Btr, BlockNameBCC, position.ToCADPoint(), Data);
            CADBlockHelper.SetAttributesTextSize(blr_knd, Tr.Tr, this.TextSize.PipeTextSize);
            this.CreatedEntities.AddPipeEntity(blr_knd);
            var layer = LayerManager.Instance.GetStatusDataLayer(pipe.Abwasser);
            blr_knd.Layer = layer.Station;
        }
    }

}
