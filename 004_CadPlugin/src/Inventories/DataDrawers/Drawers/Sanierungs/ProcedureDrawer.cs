/*
 * Draws renovation-measure annotations. For a pipe, a tick across the pipe at the start station
 * carries the station value on one side and the measure label and procedure text on the other.
 * When the measure has an end, a second tick is drawn at the end station, the procedure text moves
 * to the middle of the stretch and a line parallel to the pipe joins both stations. For a shaft,
 * each measure gets a leader line from the cover, or else the center, to a point whose height
 * follows the start station, with its texts stacked to the left. Texts are built at the origin by
 * the Create helpers and then placed by the Align helpers.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Inventories.Pipes;
using CadPlugin.Inventories.Shafts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs;
using Isybau2015.Isybau2015.Colors;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Point3d = MyUtilities.Geometry.Point3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;
using Vector3d = MyUtilities.Geometry.Vector3d;
using Vector2d = MyUtilities.Geometry.Vector2d;

namespace CadPlugin.Inventories.DataDrawers.Drawers.Sanierungs
{
  class ProcedureDrawer
  {
    public static IEnumerable<Entity> DrawPipeSingleProcedure(Common.TransactionData tr, Inventory.CAD.SingleObject obj, Pipe pipe, Massnahme massnahme, bool diameterUsed = false)
    {
      var entities = new List<Entity>();

      var col = Isybau2015.Isybau2015.Colors.Verfahrensbezeichnung.GetVerfahrensbezeichnung(massnahme.Verfahrensbezeichnung);
      var color = Autodesk.AutoCAD.Colors.Color.FromColor(col);

      double stationAnfang = massnahme.Lagedaten.StationierungAnfang;
      // Half length of each tick: 0.5, plus the pipe radius when diameterUsed. The parallel line
      // sits 0.25 inside the tick end, e.g. at 0.25 for a half length of 0.5.
      double lineSanHalf = 0.5 + (diameterUsed ? pipe.Diameter / 2 : 0);
      double pipeOffset = lineSanHalf - .25;
      double lineMiddleSize = lineSanHalf * 0.1;

      var procedureText = CreateProcedureText(tr, massnahme, ProcedureTextHeight);
      var sanierungText = CreateSanierungText(tr, massnahme, StationTextHeight);
      var stationText = CreateStationDistanceText(tr, massnahme, stationAnfang, StationTextHeight);

      entities.Add(procedureText);
      entities.Add(sanierungText);
      entities.Add(stationText);

      var direction = pipe.StartPoint.GetVectorTo(pipe.EndPoint);
      // Despite its name this is the unit vector along the pipe, Z included, so stations are
      // measured along the 3D pipe length from its start; left is the XY perpendicular that
      // orients ticks and texts.
      var rightPerpendicular = direction.GetUnitVector();
      var left = direction.GetWithZ(0).CrossProduct(Vector3d.ZAxis).GetUnitVector();
      var lineSanierung = tr.CreateEntity<Line>();
      lineSanierung.StartPoint = new Autodesk.AutoCAD.Geometry.Point3d(-lineSanHalf, 0, 0);
      lineSanierung.EndPoint = new Autodesk.AutoCAD.Geometry.Point3d(lineSanHalf, 0, 0);
      entities.Add(lineSanierung);

      // Sanierungsumfang 1 or 2 means the measure has an end station; otherwise only the start
      // tick is drawn and the procedure text stays beside it.
      bool hasEnd = massnahme.Sanierungsumfang == 1 || massnahme.Sanierungsumfang == 2;
      var stationPointAnfang = pipe.StartPoint.Add(rightPerpendicular.Multiply(stationAnfang));
      var middleSize = lineSanHalf;
      // Texts keep 20% more than the half tick length from the tick center, e.g. 0.6 for 0.5.
      middleSize *= 1.2;
      AlignTextToStation(stationText, sanierungText, procedureText, lineSanierung, middleSize, stationPointAnfang, left);
      if (hasEnd)
      {
        var stationEnde = massnahme.Lagedaten.StationierungEnde;

        var sanierungText2 = CreateSanierungText(tr, massnahme, StationTextHeight);
        // This holds the end station value and fills the station-text slot in the call below.
        var procedureText2 = CreateStationDistanceText(tr, massnahme, stationEnde, StationTextHeight);

        var lineSanierung2 = tr.CreateEntity<Line>();
        lineSanierung2.StartPoint = new Autodesk.AutoCAD.Geometry.Point3d(-lineSanHalf, 0, 0);
        lineSanierung2.EndPoint = new Autodesk.AutoCAD.Geometry.Point3d(lineSanHalf, 0, 0);

        entities.Add(sanierungText2);
        entities.Add(procedureText2);
        entities.Add(lineSanierung2);

        var stationPointEnde = pipe.StartPoint.Add(rightPerpendicular.Multiply(stationEnde));

        // The first procedure text is passed again and transformed once more, but
        // AlignLineTextToMiddle later resets its location and rotation, so only that final
        // placement counts.
        AlignTextToStation(procedureText2, sanierungText2, procedureText, lineSanierung2, middleSize, stationPointEnde, left);
        var middlePoint = pipe.StartPoint.Add(rightPerpendicular.Multiply((stationAnfang + stationEnde) / 2));
        var lineUp = left;
        // Flips the side for pipes heading into the left half-plane, so both directions along one
        // line share a side: along +X left is (0,−1,0), and along −X it is (0,1,0), negated to
        // (0,−1,0).
        if (Math.Abs(Vector3d.XAxis.GetAngleRadXY(direction)) > (Math.PI / 2))
          lineUp = lineUp.Negate();

        AlignLineTextToMiddle(procedureText, lineSanHalf, middlePoint, lineUp, direction);

        var center = tr.CreateEntity<Line>();
        entities.Add(center);
        center.StartPoint = pipe.StartPoint.Add(rightPerpendicular.Multiply(stationAnfang).Add(lineUp.Multiply(pipeOffset))).ToCADPoint();
        center.EndPoint = pipe.StartPoint.Add(rightPerpendicular.Multiply(stationEnde).Add(lineUp.Multiply(pipeOffset))).ToCADPoint();
      }

      foreach (var entity in entities)
        entity.Color = color;
      return entities;
    }

    /// <summary>
    /// Must stay declared before ProcedureTextHeight: static fields initialize in text order, and a
    /// reversed order would make ProcedureTextHeight 0 instead of 0.36.
    /// </summary>
    private static double StationTextHeight = 0.3;
    private static double ProcedureTextHeight = StationTextHeight * 1.2;

    public static IEnumerable<Entity> DrawShaftSingleProcedure(Common.TransactionData tr, Inventory.CAD.SingleObject obj, Shaft shaft, IEnumerable<Massnahme> massnahmes)
    {
      var entities = new List<Entity>();
      // With one measure the reference point sits 0.7 radius down-left; with several it sits 1.5
      // radius straight left to leave room for the stack.
      var offset = new Vector3d(-shaft.Radius * 0.7, -shaft.Radius * 0.7, 0);
      if (massnahmes.Count() > 1)
        offset = new Vector3d(-shaft.Radius * 1.5, 0, 0);
      var refPoint = shaft.Center.Add(offset);
      var lowestCoverPoint = shaft.IsCoverSet ? shaft.CoverPoint : shaft.Center;

      var list = new List<Tuple<MText, MText, Point3d>>();
      double maxSanWidth = -1;
      double maxProWidth = -1;
      double shaftZ = shaft.Center.Z;
      foreach (var massnahme in massnahmes)
      {
        var entitiesPart = new List<Entity>();
        var col = Isybau2015.Isybau2015.Colors.Verfahrensbezeichnung.GetVerfahrensbezeichnung(massnahme.Verfahrensbezeichnung);
        var color = Autodesk.AutoCAD.Colors.Color.FromColor(col);
        double stationAnfang = massnahme.Lagedaten.StationierungAnfang;
        // The station is used as a height above the shaft center, while X and Y carry over from
        // the previous row, which moves 1.2 procedure-text heights down per measure.
        refPoint = new Point3d(refPoint.X, refPoint.Y, shaftZ + stationAnfang);
        var procedureText = CreateProcedureText(tr, massnahme, ProcedureTextHeight);
        var sanierungText = CreateSanierungText(tr, massnahme, StationTextHeight);
        entitiesPart.Add(procedureText);
        entitiesPart.Add(sanierungText);

        var lineSanierung = tr.CreateEntity<Line>();
        entitiesPart.Add(lineSanierung);
        lineSanierung.StartPoint = lowestCoverPoint.ToCADPoint();
        lineSanierung.EndPoint = refPoint.ToCADPoint();
        foreach (var entity in entitiesPart)
          entity.Color = color;

        var procExt = procedureText.GeometricExtents.ToRectangle();
        var sanExt = sanierungText.GeometricExtents.ToRectangle();
        // maxSanWidth collects the widest procedure text and maxProWidth the widest measure label;
        // the offsets below rely on this pairing.
        if (maxSanWidth < procExt.Width)
          maxSanWidth = procExt.Width;
        if (maxProWidth < sanExt.Width)
          maxProWidth = sanExt.Width;

        list.Add(new Tuple<MText, MText, Point3d>(procedureText, sanierungText, refPoint));
        entities.AddRange(entitiesPart);
        refPoint = refPoint.Add(new Vector3d(0, -procExt.Height * 1.2, 0));
      }

      // Builds two columns left of each reference point. Example: procedure width 2.0 and label
      // width 1.0 give offsets 3.2 and 1.05, so the widest procedure text ends 0.15 before the
      // widest label starts.
      var processOffset = maxSanWidth + (maxProWidth * 1.2);
      var sanierungOffset = maxProWidth * 1.05;

      foreach (var tuple in list)
      {
        var finaPoint = tuple.Item3.GetAsVector();
        // The texts are only translated, so each keeps its creation lift of one text height above
        // the reference point, including its Z.
        Matrix3d move = Matrix3d.Displacement(finaPoint.Add(new Vector3d(-processOffset, 0, 0)).ToCADVector());
        Matrix3d move2 = Matrix3d.Displacement(finaPoint.Add(new Vector3d(-sanierungOffset, 0, 0)).ToCADVector());
        tuple.Item1.TransformBy(move);
        tuple.Item2.TransformBy(move2);
      }

      list.Clear();
      return entities;
    }

    private static MText CreateProcedureText(Common.TransactionData tr, Massnahme mass, double procedureTextHeight)
    {
      var stationProcedureText = tr.CreateEntity<MText>();
      stationProcedureText.TextHeight = procedureTextHeight;
      string comment = "";
      // In MText codes, \H0.4x; shrinks the comment to 0.4 of the height and \H2.5x; restores it
      // (0.4·2.5 = 1). \P then starts a line holding the acceptance year at 0.3 height.
      if (!string.IsNullOrEmpty(mass.Kommentar))
        comment = "\\H0.4x;" + mass.Kommentar + "\\H2.5x;";
      var content = mass.Verfahrensbezeichnung + comment + "\\P";
      var content2 = "\\H0.3x;" + mass.Abnahmedatum.Year.ToString();
      stationProcedureText.Contents = content + content2;
      stationProcedureText.LineSpacingFactor = 0.7;

      stationProcedureText.Location = new Autodesk.AutoCAD.Geometry.Point3d(0, procedureTextHeight, 0);
      return stationProcedureText;
    }

    private static MText CreateSanierungText(Common.TransactionData tr, Massnahme mass, double textHeight)
    {
      var stationProcedureText = tr.CreateEntity<MText>();
      stationProcedureText.TextHeight = textHeight;
      stationProcedureText.Contents = mass.BezeichnungMassnahme;
      stationProcedureText.Location = new Autodesk.AutoCAD.Geometry.Point3d(0, textHeight, 0);

      return stationProcedureText;
    }

    private static MText CreateStationDistanceText(Common.TransactionData tr, Massnahme mass, double distance, double textHeight)
    {
      var stationProcedureText = tr.CreateEntity<MText>();
      stationProcedureText.TextHeight = textHeight;
      stationProcedureText.Contents = distance.ToStringInvariant(2, false);
      stationProcedureText.Location = new Autodesk.AutoCAD.Geometry.Point3d(0, textHeight, 0);

      return stationProcedureText;
    }

    private static void AlignTextToStation(MText stationText, MText sanierungText, MText procedureText,
                                           Line stationLine, double pipeOffset, Point3d stationPoint, Vector3d rightPerpendicular)
    {
      // Before rotation the texts lie along the tick at the origin: the station text ends
      // pipeOffset left of center, the label starts pipeOffset right, and the procedure text
      // follows after 1.2 label widths. All shift down by half the label height to line up with
      // the tick.
      var ptRectangle = sanierungText.GeometricExtents.ToRectangle();
      var ref2Rect = stationText.GeometricExtents.ToRectangle();
      var ref3Rect = procedureText.GeometricExtents.ToRectangle();
      var textMiddleSize = -ptRectangle.Height / 2d;
      Matrix3d move = Matrix3d.Displacement(new Autodesk.AutoCAD.Geometry.Vector3d(-pipeOffset - ref2Rect.Width, textMiddleSize, 0));
      stationText.TransformBy(move);
      move = Matrix3d.Displacement(new Autodesk.AutoCAD.Geometry.Vector3d(pipeOffset, textMiddleSize, 0));
      sanierungText.TransformBy(move);
      move = Matrix3d.Displacement(new Autodesk.AutoCAD.Geometry.Vector3d(pipeOffset + ptRectangle.Width * 1.2, textMiddleSize, 0));
      procedureText.TransformBy(move);
      var entities = new List<Entity>() { stationText, sanierungText, procedureText, stationLine };

      // Turns the group to the perpendicular's direction. Angles beyond ±90° get an extra half
      // turn so text is not upside down, which also swaps the side the station value ends up on.
      var angle = new Vector2d(1, 0).GetAngleRad(rightPerpendicular.GetAs2d());
      bool wasAbsGreater = Math.Abs(angle) > (Math.PI / 2);
      if (wasAbsGreater)
        angle += Math.PI;
      var rotationMatrix = Matrix3d.Rotation(angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, new Autodesk.AutoCAD.Geometry.Point3d());
      entities.ForEach(x => x.TransformBy(rotationMatrix));

      var matrix = Matrix3d.Displacement(stationPoint.GetAsVector().ToCADVector());
      entities.ForEach(x => x.TransformBy(matrix));
    }

    private static void AlignLineTextToMiddle(MText procedureText, double pipeOffset, Point3d lineSanierungMiddle,
                                               Vector3d perpendicular, Vector3d pipeVector)
    {
      var pv = pipeVector.GetWithZ(0).GetUnitVector();

      double angle = Vector3d.XAxis.GetAngleRadXY(perpendicular);
      if (Math.Abs(angle) > (Math.PI / 2))
        angle += Math.PI;
      var sanMidPoint = lineSanierungMiddle;

      var movePoint2 = sanMidPoint.GetAsVector().Add(perpendicular.Multiply(pipeOffset));
      var rotationMatrix = Matrix3d.Rotation(angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, new Autodesk.AutoCAD.Geometry.Point3d());
      Matrix3d move2 = Matrix3d.Displacement(movePoint2.ToCADVector());
      // PostMultiplyBy makes the rotation apply first, so the text turns about the origin and then
      // moves to the middle point, offset by pipeOffset along the perpendicular.
      Matrix3d move = move2.PostMultiplyBy(rotationMatrix);

      // Resetting location and rotation discards earlier transforms, so the matrix alone sets the
      // final placement.
      procedureText.Location = new Autodesk.AutoCAD.Geometry.Point3d(0, ProcedureTextHeight / 2, 0);
      procedureText.Rotation = 0;
      procedureText.TransformBy(move);
    }
  }
}
