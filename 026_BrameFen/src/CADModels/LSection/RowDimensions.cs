/*
 * Builds the data table drawn under a sewage longitudinal section: one row each for shaft name,
 * depth, shaft invert, pipe invert, 2D length, pipe data and slope, stacked top to bottom in that
 * order. RowDimensions first reloads the shared row styles and decimal count from the registry,
 * then creates the row objects, whose constructors read those static styles. Initialize applies
 * the network's table row to the section, reads the table's top-left corner and width, and places
 * every row below the previous one. In one transaction it then draws the network header, the
 * separator and row lines, and the row captions. SingleSewageRow supplies per-row helpers that
 * draw ticks, separators and text at stations, and subclasses supply each row's caption and cell
 * text for a shaft or a pipe.
 */
using BrameFen.CADModels.CADHelpers;
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.LSection
{
    /// <summary>
    /// Owns the ordered row list and computes the table's top-left corner and total height from the
    /// section's table row.
    /// </summary>
    public class RowDimensions
    {
        

        /// <summary>
        /// Index order is the vertical drawing order; Initialize stacks the rows downward in this
        /// sequence.
        /// </summary>
        public SingleSewageRow[] Rows;
        /// <summary>
        /// Sum of every row's RowHeight, set by Initialize; it stays 0 until Initialize runs.
        /// </summary>
        public double TotalHeight { get; private set; }

        public Point2d TopLeft { get; private set; }

        private double SewageHeaderOffset { get; set; }
        private double SewageHeaderTextSize { get; set; }

        /// <summary>
        /// RefreshFromRegistry must run before the rows are built, because each row constructor
        /// takes one of the static styles as its argument.
        /// </summary>
        public RowDimensions(Document doc)
        {
            SingleSewageRow.RefreshFromRegistry(doc);
            Rows = new SingleSewageRow[]{
                new RowShaftName(doc),
                new RowShaftDepth(doc),
                new RowShaftSMPHeight(doc),
                new RowShaftRAP(doc),
                new RowPipeLength(doc),
                new RowPipeData(doc),
                new RowPipeSlope(doc),
            };
        }



        C123InteropWrapper.COM123CADWrapper wrapper;

        /// <summary>
        /// Must be called after construction, since it assigns each row's TopLeft and the
        /// TotalHeight that the row drawing helpers and the header layout depend on.
        /// </summary>
        public void Initialize(Document doc, CadPlugin.RenlaTro.Networks.SewageNetwork network, C123InteropWrapper.COM123CADWrapper ls, CreatedObjectsIdsList created)
        {
            SewageHeaderOffset = 5;
            SewageHeaderTextSize = SingleSewageRow.HeaderStyle.TextHeight;

            // The header column (network name, vertical separator, row captions) is drawn only
            // when the section's description length is greater than 1.
            bool isDescriptionSelected = ls.Sect.DescriptionLength > 1;
            wrapper = ls;

            var headerHeight = ls.Sect.DescriptionLength;
            var footerHeight = ls.Sect.TailLength;

            var networkName1 = "ABWASSER - " + network.Name;

            // The network's row definition is applied and the section is updated before
            // GetDimensions is called, so the corner and width read next come from the updated
            // section.
            string tr = ls.Sect.GetSewageRow(network.Id);
            ls.SectTableRow.SetTableRow(tr);
            ls.Sect.Update();

            Interop.C123YardXRXLib.C123COMPoint3d tlp;
            double w, h, td;
            wrapper.SectTableRow.GetDimensions(out tlp, out w, out h, out td);
            TopLeft = new Point2d(tlp.dX, tlp.dY);



            // Rows start to the right of the description column, so their left edge is TopLeft.X
            // plus DescriptionLength.
            Point2d topRight = new Point2d(tlp.dX + headerHeight, tlp.dY);
            double totalOffset = 0;
            // Each row's top is the table top minus the heights of all rows above it; with heights
            // 10, 8 and 8 the tops sit 0, 10 and 18 below TopLeft and TotalHeight becomes 26.
            for (int i = 0; i < Rows.Length; i++)
            {
                var vOffset = TopLeft.Add(new Vector2d(SewageHeaderOffset, totalOffset));
                Rows[i].TopLeft = new Point2d(topRight.X, topRight.Y - totalOffset);
                totalOffset += Rows[i].Style.RowHeight;
            }

            TotalHeight = totalOffset;

            // Passes the table's top Y and total height to the created-objects list's Adjust
            // object.
            created.Adjust.UpdateRowHeight(TopLeft.Y, TotalHeight);

            using (var tw = doc.StartTransaction())
            {

                var header = tw.CreateEntity<MText>(CADLayer.LSchnitt_KSOpt_LS_Texte);
                header.Contents = networkName1;
                header.TextHeight = SewageHeaderTextSize;
                // The network name is centered vertically in the whole table and horizontally
                // inside the 5-unit header strip; with text height 2 its center sits 2.5 + 1 = 3.5
                // right of TopLeft.X.
                var hCenter = new Point2d(
                    TopLeft.X + SewageHeaderOffset / 2 + header.TextHeight / 2
                    , TopLeft.Y - TotalHeight / 2
                    );
                var hMoveParams = new CADMTextHelper.MTextParameters { TextAlignment = CADMTextHelper.TextAlignment.MidCenter };
                // Aligned along the Y axis, so the network name reads vertically up the left
                // strip.
                CADMTextHelper.AlignWithVector(header, hCenter.FromCADPoint(), MyUtilities.Geometry.Vector2d.YAxis, hMoveParams);
                // The entity is created first and erased when no description is shown, so the
                // transaction still adds it but it is not registered in created.
                if (isDescriptionSelected) created.AddRange(header.Id); else header.Erase();

                // Vertical separator between the header strip and the row captions, running the
                // full table height.
                var b1 = tw.CreateEntity<Line>(CADLayer.Lschnitt_KSOpt_LS_Objekte);
                b1.StartPoint = TopLeft.Add(new Vector2d(SewageHeaderOffset, 0)).GetAs3d(0);
                b1.EndPoint = b1.StartPoint.Add(new Vector3d(0, -TotalHeight, 0));
                if (isDescriptionSelected) created.AddRange(b1.Id); else b1.Erase();

                for (int i = 0; i < Rows.Length; i++)
                {
                    var row = Rows[i];

                    // Bottom border of each row. It starts after the header strip only when the
                    // description is shown; subtracting the same amount from w makes it end at
                    // TopLeft.X + w in both cases.
                    var b2 = tw.CreateEntity<Line>(CADLayer.Lschnitt_KSOpt_LS_Objekte);
                    b2.StartPoint = new Point3d(
                        TopLeft.X + (isDescriptionSelected ? SewageHeaderOffset : 0),
                        row.TopLeft.Y - row.Style.RowHeight,
                        0
                        );
                    b2.EndPoint = b2.StartPoint.Add(new Vector3d(w - (isDescriptionSelected ? SewageHeaderOffset : 0), 0, 0));
                    created.AddRange(b2.Id);

                    var text = tw.CreateEntity<MText>(CADLayer.Lschnitt_KSOpt_LS_Objekte);
                    text.Contents = row.Header;
                    text.TextHeight = row.Style.TextHeight;
                    var textCenter = new CADMTextHelper.MTextParameters { TextAlignment = CADMTextHelper.TextAlignment.LeftMiddle };
                    // Caption anchor: left-middle at the row's vertical center, one header text
                    // height right of the separator.
                    var currentRowTextBottomLeft = new Point2d(
                        TopLeft.X + SewageHeaderOffset + header.TextHeight,
                        row.TopLeft.Y - row.Style.RowHeight / 2);

                    CADMTextHelper.AlignWithVector(text, currentRowTextBottomLeft.FromCADPoint(), Vector2d.XAxis.FromCADVector(), textCenter);
                    // Row borders are always kept, but captions follow the same rule as the header
                    // and are erased when no description is shown.
                    if (isDescriptionSelected) created.AddRange(text.Id); else text.Erase();
                }

                tw.Commit();
            }



        }
    }



    /// <summary>
    /// Base for one table row: holds the shared registry styles and decimal count, its own style
    /// and position, and helpers that draw marks and text at stations measured from TopLeft.X.
    /// </summary>
    public abstract class SingleSewageRow
    {
        public abstract SewageRowType Type { get; }

        public string Header { get; protected set; } = "";


        /// <summary>
        /// The static styles are shared by all rows and replaced each time RefreshFromRegistry
        /// runs.
        /// </summary>
        public static RegistryStyle ShaftStyle { get; private set; }
        public static RegistryStyle ShaftNameStyle { get; private set; }
        public static RegistryStyle HeaderStyle { get; private set; }
        public static RegistryStyle PipeStyle { get; private set; }

        public RegistryStyle Style { get; }

        /// <summary>
        /// Set by RowDimensions.Initialize; all station helpers measure from this point.
        /// </summary>
        public Point2d TopLeft { get; set; }
        public Point2d HeaderPosition { get; set; }
        protected Document doc { get; }
        /// <summary>
        /// A null style falls back to ShaftStyle; the chosen style is wrapped in a new
        /// RegistryStyle for this row.
        /// </summary>
        public SingleSewageRow(Document d, RegistryStyle style = null)
        {
            this.doc = d;
            this.Style = new RegistryStyle(style ?? ShaftStyle);
        }
        public static void RefreshFromRegistry(Document doc)
        {
            ShaftStyle = new RegistryStyle(doc, "_Prop_Station_");
            HeaderStyle = new RegistryStyle(doc, "_Title_");
            PipeStyle = new RegistryStyle(doc, "_Vert_Slope_");
            ShaftNameStyle = new RegistryStyle(doc, "_Terr_Descr_");


            // Falls back to 2 decimals when the registry value is missing or unparsable; the cast
            // truncates, so 2.7 becomes 2.
            DecimalCount = (int)(GetRegistryDouble("Int_Prop_Station_Row_Precision") ?? 2);
        }

        /// <summary>
        /// Shaft-based rows override GetTextShaft and pipe-based rows override GetTextPipe; the
        /// other method keeps returning an empty string.
        /// </summary>
        public virtual string GetTextShaft(CadPlugin.RenlaTro.SewageElements.Shaft se) => "";
        public virtual string GetTextPipe(CadPlugin.RenlaTro.SewageElements.Shaft start, CadPlugin.RenlaTro.SewageElements.Pipe p, CadPlugin.RenlaTro.SewageElements.Shaft end) => "";

        /// <summary>
        /// Returns null when the key or value is absent, the text is not an invariant-culture
        /// number, or any exception is thrown while reading.
        /// </summary>
        protected static double? GetRegistryDouble(string key)
        {
            try
            {
                using (var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\talnorio\\LSect"))
                {
                    var textFromReg = registryKey?.GetValue(key)?.ToString();
                    if (textFromReg != null)
                    {
                        if (DoubleHelper.TryParseDoubleInvariant(textFromReg, out double result))
                            return result;
                    }
                }
            }
            catch (Exception)
            { }
            return null;
        }
        public static int DecimalCount { get; protected set; } = 2;

        /// <summary>
        /// Draws a short tick down from the row top at the station and hangs the text top-left
        /// below it. With RowHeight 10 and TextHeight 4 the margin is 3, the tick is 1.8 long and
        /// the text top sits 3 below the row top.
        /// </summary>
        public void TextOnStationHorizontal(TransactionWrapper tw, double station, string s, CreatedObjectsIdsList created)
        {
            var height = Style.RowHeight;
            var textHeight = Style.TextHeight;
            var lineToTextHeightDiffernce = (height - textHeight) / 2;
            var lineHeight = lineToTextHeightDiffernce * 0.6;
            var line = tw.CreateEntity<Line>(CADLayer.Lschnitt_KSOpt_LS_Objekte);
            line.StartPoint = (TopLeft + Vector2d.XAxis * station).To3d();
            line.EndPoint = line.StartPoint + Vector3d.YAxis * -lineHeight;

            var text = tw.CreateEntity<MText>(CADLayer.LSchnitt_KSOpt_LS_Texte);
            text.Contents = s;
            if (Style.TextStyleId != null)
                text.TextStyleId = Style.TextStyleId.Value;
            text.Color = Style.Color;
            text.TextHeight = Style.TextHeight;
            var move = new CADMTextHelper.MTextParameters { TextAlignment = CADMTextHelper.TextAlignment.TopLeft };
            var bottomLeft = line.StartPoint.To2d() + Vector2d.YAxis * -lineToTextHeightDiffernce;

            CADMTextHelper.AlignWithVector(text, bottomLeft.FromCADPoint(), Vector2d.XAxis.FromCADVector(), move);
            // Registered through AddRangeAdjusted together with the station.
            created.AddRangeAdjusted(tw, station, line, text);
        }
        /// <summary>
        /// Draws a full-height separator at the station and writes the text rotated along the Y
        /// axis, centered on the row's middle and shifted by the style's text offsets.
        /// </summary>
        public void TextOnStationVertical(TransactionWrapper tw, double station, string s, CreatedObjectsIdsList created, bool isOnRightSide = false)
        {
            var line = tw.CreateEntity<Line>(CADLayer.Lschnitt_KSOpt_LS_Objekte);
            line.StartPoint = (TopLeft + Vector2d.XAxis * station).To3d();
            line.EndPoint = line.StartPoint + Vector3d.YAxis * -Style.RowHeight;

            var text = tw.CreateEntity<MText>(CADLayer.LSchnitt_KSOpt_LS_Texte);
            text.Contents = s;
            if (Style.TextStyleId != null)
                text.TextStyleId = Style.TextStyleId.Value;
            text.Color = Style.Color;
            text.TextHeight = Style.TextHeight;
            var move = new CADMTextHelper.MTextParameters { TextAlignment = CADMTextHelper.TextAlignment.MidCenter };
            var bottomLeft = line.StartPoint.To2d() + Vector2d.YAxis * -Style.RowHeight / 2;
            bottomLeft = bottomLeft.Add(new Vector2d(Style.TextOffsetX, Style.TextOffsetY));

            CADMTextHelper.AlignWithVector(text, bottomLeft.FromCADPoint(), Vector2d.YAxis.FromCADVector(), move);

            // The right-side variant moves the text by -2 × TextOffsetX + TextHeight; with offset
            // 1.5 and text height 2 the center moves from station + 1.5 to station + 0.5.
            if (isOnRightSide)
            {
                Vector2d moveVector = new Vector2d(
                    -Style.TextOffsetX * 2 + Style.TextHeight,
                    0);
                var displacement = Matrix3d.Displacement(moveVector.To3d());
                text.TransformBy(displacement);
            }
            // Registered with AddRange, without station adjustment.
            created.AddRange(line.Id, text.Id);
        }
        /// <summary>
        /// Draws full-height separators at both stations and centers the text midway between them.
        /// For stations 10 and 30 with RowHeight 10 and TextHeight 4, the text center is at x 20, 3
        /// below the row top.
        /// </summary>
        public void TextBetweenStation(TransactionWrapper tw, double start, double end, string s, CreatedObjectsIdsList created)
        {
            var line = tw.CreateEntity<Line>(CADLayer.Lschnitt_KSOpt_LS_Objekte);
            line.StartPoint = (TopLeft + Vector2d.XAxis * start).To3d();
            line.EndPoint = line.StartPoint + Vector3d.YAxis * -Style.RowHeight;

            var line2 = tw.CreateEntity<Line>(CADLayer.Lschnitt_KSOpt_LS_Objekte);
            line2.StartPoint = (TopLeft + Vector2d.XAxis * end).To3d();
            line2.EndPoint = line2.StartPoint + Vector3d.YAxis * -Style.RowHeight;

            var text = tw.CreateEntity<MText>(CADLayer.LSchnitt_KSOpt_LS_Texte);
            text.Contents = s;
            if (Style.TextStyleId != null)
                text.TextStyleId = Style.TextStyleId.Value;
            text.Color = Style.Color;
            text.TextHeight = Style.TextHeight;
            var move = new CADMTextHelper.MTextParameters { TextAlignment = CADMTextHelper.TextAlignment.MidCenter };
            var cc = new Vector2d((start + end) / 2, -(Style.RowHeight - Style.TextHeight) / 2);
            var bottomLeft = TopLeft + cc;

            CADMTextHelper.AlignWithVector(text, bottomLeft.FromCADPoint(), Vector2d.XAxis.FromCADVector(), move);

            // Registered through AddRangeAdjusted using the start station.
            created.AddRangeAdjusted(tw, start, line, line2, text);
        }
    }

}

namespace BrameFen.CADModels.LSection
{
    class RowShaftName : SingleSewageRow
    {
        public override SewageRowType Type => SewageRowType.ShaftName;
        /// <summary>
        /// Uses the shaft name style; all other shaft rows use ShaftStyle.
        /// </summary>
        public RowShaftName(Document doc) : base(doc, ShaftNameStyle)
        {
            Header = "Schachtname";
        }

        public override string GetTextShaft(CadPlugin.RenlaTro.SewageElements.Shaft se)
        {
            return se.Name;
        }
    }


    class RowShaftDepth : SingleSewageRow
    {
        public override SewageRowType Type => SewageRowType.Depth;

        public RowShaftDepth(Document doc) : base(doc, ShaftStyle)
        {
            Header = $"Schachttiefe (m)";
        }


        public override string GetTextShaft(CadPlugin.RenlaTro.SewageElements.Shaft se)
        {
            var h = se.TotalDepth;
            return h.ToStringInvariant(DecimalCount);
        }
    }
    class RowShaftSMPHeight : SingleSewageRow
    {
        public override SewageRowType Type => SewageRowType.SMP;

        public RowShaftSMPHeight(Document doc) : base(doc, ShaftStyle)
        {
            Header = "Sohlhöhe Schacht (m)";
        }


        public override string GetTextShaft(CadPlugin.RenlaTro.SewageElements.Shaft se)
        {
            var h = se.CenterSMP.Z;
            return h.ToStringInvariant(DecimalCount);
        }
    }
    class RowPipeLength : SingleSewageRow
    {
        public override SewageRowType Type => SewageRowType.PipeLength2d;

        public RowPipeLength(Document doc) : base(doc, PipeStyle)
        {
            Header = "Länge 2D (m)";
        }

        public override string GetTextPipe(CadPlugin.RenlaTro.SewageElements.Shaft start, CadPlugin.RenlaTro.SewageElements.Pipe p, CadPlugin.RenlaTro.SewageElements.Shaft end)
        {
            // Only the horizontal distance between the two shaft centers counts, with Z dropped;
            // from (0,0,100) to (30,40,98) the text is 50 formatted to DecimalCount decimals.
            var h = start.CenterSMP.GetVectorTo(end.CenterSMP).GetAs2d().Length;
            var text = h.ToStringInvariant(DecimalCount);

            return text;
        }
    }
    class RowPipeData : SingleSewageRow
    {
        public override SewageRowType Type => SewageRowType.PipeData;

        public RowPipeData(Document doc) : base(doc, PipeStyle)
        {
            Header = "Nennweite/Material";
        }

        public override string GetTextPipe(CadPlugin.RenlaTro.SewageElements.Shaft start, CadPlugin.RenlaTro.SewageElements.Pipe p, CadPlugin.RenlaTro.SewageElements.Shaft end)
        {
            // Diameter is multiplied by 1000 and truncated to an integer, so 0.25 gives "250",
            // followed by the profile's short string and the material.
            var text =
                CadPlugin.Sewage.Pipe3dProfiles.PipeProfileIsybauConverter.ToShortString(p.Profile, false) + " " +
                ((int)(p.Diameter * 1000)).ToString() + " " + p.Material;

            return text;
        }
    }
    class RowPipeSlope : SingleSewageRow
    {
        public override SewageRowType Type => SewageRowType.PipeSlope;

        public RowPipeSlope(Document doc) : base(doc, PipeStyle)
        {
            Header = "Gefälle (‰)";
        }

        public override string GetTextPipe(CadPlugin.RenlaTro.SewageElements.Shaft start, CadPlugin.RenlaTro.SewageElements.Pipe p, CadPlugin.RenlaTro.SewageElements.Shaft end)
        {
            // The slope ratio is shown in per mille, so a ratio of 0.005 gives 5.
            var h = p.GetCurrentSlopeRatio() * 1000;
            return h.ToStringInvariant(DecimalCount);
        }
    }
    /// <summary>
    /// Does not override GetTextShaft, so the inherited version yields an empty string. Callers use
    /// GetTextPipeOut or GetTextPipeIn for the shaft's outgoing or incoming pipe invert height.
    /// </summary>
    class RowShaftRAP : SingleSewageRow
    {
        public override SewageRowType Type => SewageRowType.RAP;

        public RowShaftRAP(Document d) : base(d, ShaftStyle)
        {
            Header = "Sohlhöhe Haltung (m)";
        }

        public string GetTextPipeOut(CadPlugin.RenlaTro.SewageElements.Shaft se)
        {
            return se.PipeOutHeight.ToStringInvariant(DecimalCount);
        }
        public string GetTextPipeIn(CadPlugin.RenlaTro.SewageElements.Shaft se)
        {
            return se.PipeInHeight.ToStringInvariant(DecimalCount);
        }
    }

    public class TerrainManager
    {


    }
}
