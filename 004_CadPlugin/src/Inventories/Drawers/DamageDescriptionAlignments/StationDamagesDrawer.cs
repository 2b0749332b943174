/*
 * Holds the text spacing shared by all damage-text drawers and the common step that draws a
 * station label with an underline and a boxed damage class. TextHeight is static. Setting it
 * recomputes every dependent spacing value. The static constructor sets it to 0.5, so the spacings
 * are filled before any drawer uses them. Subclasses align one station's damage texts with
 * AlignStationTexts and then draw them with DrawText, passing an AdjustHeight that moves points to
 * height 0 when not drawing in 3D.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Damages;

namespace CadPlugin.Inventories.Drawers.DamageDescriptionAlignments
{
    /// <summary>
    /// Klasse zum Zeichnen der Schadens-Texte, also der Schadenscodes
    /// </summary>        
    abstract class StationDamagesDrawer
    {

        /// <summary>
        /// Keeps the 3D flag in one place. With draw3d false, both overloads move a point to height
        /// 0; otherwise they return it unchanged.
        /// </summary>
        protected class AdjustHeight
        {
            bool draw3d = true;
            public AdjustHeight(bool draw3d)
            {
                this.draw3d = draw3d;
            }

            public Point3d GetPoint(Point3d pt)
            {
                if (this.draw3d)
                    return pt;
                return pt.GetOnZ(0);
            }

            public MyUtilities.Geometry.Point3d GetPoint(MyUtilities.Geometry.Point3d pt)
            {
                if (this.draw3d)
                    return pt;
                return pt.GetOnHeight0();
            }
        }

        /// <summary>
        /// Written only through the TextHeight setter, so the derived spacings always match it.
        /// </summary>
        private static double __TextHeight;

        /// <summary>
        /// Text-Größe, muss dafür sorgen, dass die anderen Texte angepasst werden
        /// </summary>
        public static double TextHeight
        {
            get
            {
                return __TextHeight;
            }
            set
            {
                double height = value;

                // Heights below 0.05 are raised to 0.1, not to 0.05. For example, 0.04 becomes
                // 0.1, while 0.05 stays 0.05.
                if (height < 0.05)
                    height = 0.1;

                __TextHeight = height;

                // TextOffset and TextPadding must be set before the values derived from them. For
                // the default 0.5: padding 0.15, offset 0.375, text distance 0.3375, station
                // distance 0.1875, underline distance 0.075, class padding 0.1.
                TextPadding = TextHeight * 0.3;
                TextOffset = TextHeight * 3.0 / 4.0;
                TextDistance = TextOffset * 0.9;
                StationDistance = TextOffset / 2.0;
                StationUnderlineDistance = TextPadding / 2.0;
                DamageClassPadding = TextHeight * 0.2;
            }
        }

        /// <summary>
        /// Runs before any static member is used, so the spacing properties are never left at 0.
        /// </summary>
        static StationDamagesDrawer()
        {
            TextHeight = 0.5;
        }

        /// <summary>
        /// Padding zum Text
        /// Höhe der Linie zum Text
        /// </summary>
        protected static double TextPadding { get; private set; }

        /// <summary>
        /// Objekt
        /// </summary>
        public SewageObject SewageObject { get; private set; }

        /// <summary>
        /// Offset zur Haltungsmitte
        /// </summary>
        protected static double TextOffset { get; private set; }

        /// <summary>
        /// Distanz der Liniengruppe des Textes vom Text
        /// </summary>
        protected static double TextDistance { get; private set; }

        /// <summary>
        /// Distanz der Stationsnummer vom Text
        /// </summary>
        protected static double StationDistance { get; private set; }

        /// <summary>
        /// Distanz des Degrees, um welches die Linie verlängert wird, um einheitlich zu wirken
        /// </summary>
        protected static double StationUnderlineDistance { get; private set; }

        /// <summary>
        /// Padding in Haltungsklasse
        /// </summary>
        protected static double DamageClassPadding { get; private set; }

        /// <summary>
        /// Alle Schäden in der Beschreibung auflisten: Label in der Mitte und Schäden gespreizt
        /// </summary>
        /// <param name="damages">Schäden</param>
        /// <param name="position">Punkte, von der aus die Beschreibung erstellt werden soll</param>
        /// <param name="stationDistance">Station der Beschreibung</param>
        /// <param name="radius">Radius der letztendlichen Beschreibung</param>
        /// <returns></returns>
        public abstract StationDamageDescriptionAligned AlignStationTexts(double stationDistance, double radius, PositionVector position, IEnumerable<SingleDamage> damages);

        /// <summary>
        /// Zeichnet die Texte
        /// </summary>
        /// <param name="data">Daten</param>
        /// <param name="station">Haltung mit Schadenstexten</param>
        /// <returns>Entitäten des Textes</returns>
        public abstract IEnumerable<Entity> DrawText(TransactionData data, StationDamageDescriptionAligned station, bool draw3d);

        /// <summary>
        /// Draws the station number as MText above an underline that ends at stationPosition. Below
        /// the underline's left end it draws a closed box holding the maximum damage class. All
        /// four entities go into entities in the order text, line, class text, box.
        /// </summary>
        protected void DrawDamageStationAndClass(TransactionData data, StationDamageDescriptionAligned station, AdjustHeight adjustZ, List<Entity> entities,
            Point3d stationPosition, DamageClass maxDamageClass)
        {
            #region Add station
            string stationText = station.Distance.ToStringInvariant(2);
            MText stationMText = new MText();
            Line line = new Line();

            data.Btr.AppendEntity(stationMText);
            data.Btr.AppendEntity(line);
            data.Tr.AddNewlyCreatedDBObject(stationMText, true);
            data.Tr.AddNewlyCreatedDBObject(line, true);


            entities.Add(stationMText);
            entities.Add(line);

            stationMText.Contents = stationText;
            stationMText.TextHeight = TextHeight;

            stationMText.Location = adjustZ.GetPoint(station.Position.Position.ToCADPoint());
            // Only the X and Y spans of the extents are used, so the text's provisional location
            // does not affect the measured size.
            var extents = stationMText.GeometricExtents;
            var textLength = extents.MaxPoint.X - extents.MinPoint.X;
            // The underline runs leftwards from stationPosition by the text width plus
            // StationDistance. For example, a width of 1.2 at the default height gives a line from
            // x−1.3875 to x.
            line.StartPoint = adjustZ.GetPoint(stationPosition.Add(new Vector3d(-textLength - StationDistance, 0, 0)));
            line.EndPoint = adjustZ.GetPoint(stationPosition);
            // Shifts the text left by the same amount as the line start. It is lifted by its own
            // measured height plus StationUnderlineDistance, so it sits above the line.
            stationMText.TransformBy(Matrix3d.Displacement(new Vector3d(-textLength - StationDistance, StationUnderlineDistance + (extents.MaxPoint.Y - extents.MinPoint.Y), 0.0)));
            #endregion

            #region Add Damageclass
            // The class box hangs StationUnderlineDistance below the underline's left end, which
            // has already passed through adjustZ.
            var dmgClassCoordinates = line.StartPoint.Add(new Vector3d(0, -StationUnderlineDistance, 0));
            var dmgClassText = data.CreateEntity<MText>();
            var dmgClassRect = data.CreateEntity<Polyline>();
            entities.Add(dmgClassText);
            entities.Add(dmgClassRect);
            dmgClassText.Contents = DamageClassConverter.ToString(maxDamageClass);
            dmgClassText.TextHeight = TextHeight;
            extents = dmgClassText.GeometricExtents;
            textLength = extents.MaxPoint.X - extents.MinPoint.X;

            // With the default height and a text width of 0.3, the box is 0.1·2+0.3 = 0.5 wide and
            // 0.1·2+0.5 = 0.7 high.
            var rectWidth = DamageClassPadding * 2 + textLength;
            var rectHeight = DamageClassPadding * 2 + TextHeight;

            // Insets the text by DamageClassPadding from the box's top-left corner.
            dmgClassText.Location = dmgClassCoordinates.Add(new Vector3d(DamageClassPadding, -DamageClassPadding, 0));
            dmgClassText.Location = adjustZ.GetPoint(dmgClassText.Location);

            // Corners run top-left, top-right, bottom-right, bottom-left as 2D points. The box's
            // height is set only through Elevation.
            dmgClassRect.AddPoints(
                dmgClassCoordinates.GetAs2d(),
                dmgClassCoordinates.Add(new Vector3d(rectWidth, 0, 0)).GetAs2d(),
                dmgClassCoordinates.Add(new Vector3d(rectWidth, -rectHeight, 0)).GetAs2d(),
                dmgClassCoordinates.Add(new Vector3d(0, -rectHeight, 0)).GetAs2d()
            );

            // Elevation takes the Z of the adjusted corner, so without 3D the box lies at height 0
            // like the other entities.
            dmgClassRect.Elevation = adjustZ.GetPoint(dmgClassCoordinates).Z;

            // Only the box frame gets the damage class colour; no colour is set on the class text
            // here.
            dmgClassRect.Color = CadPlugin.Inventories.Colors.ColorAssociations.GetDamageClassColor(maxDamageClass);
            dmgClassRect.LineWeight = LineWeight.LineWeight030;
            dmgClassRect.Closed = true;
            #endregion
        }
    }
}
