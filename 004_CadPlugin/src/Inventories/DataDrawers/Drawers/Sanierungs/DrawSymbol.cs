/*
 * Builds the small lettered renovation marker drawn beside a pipe or a shaft: a one-character text
 * framed by a square for pipes or a circle for shafts, colored by the renovation type. Each piece
 * is created around the origin and moved as a group to the pipe midpoint or the shaft center.
 * MoveSymbolFromCenter then pushes it sideways so it clears the pipe or shaft outline.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Inventories.Pipes;
using CadPlugin.Inventories.Shafts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs;
using Isybau2015.Isybau2015.Colors;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace CadPlugin.Inventories.DataDrawers.Drawers.Sanierungs
{
  class DrawSymbol
  {
    /// <summary>
    /// Letter height shared by both markers; the square side and the circle diameter are derived
    /// from it, so changing it rescales the whole symbol.
    /// </summary>
    static double TextHeight = 0.4;

    /// <summary>
    /// Measures the text at the origin, then shifts it half its width left and half its height up.
    /// This centers the box on the origin when it extends right and down from the location, so
    /// later moves can treat the origin as the symbol center.
    /// </summary>
    private static MText CreateTextOnCenter(Common.TransactionData tr, string content, double textHeight)
    {
      var text = tr.CreateEntity<MText>();
      text.Contents = content;
      text.TextHeight = textHeight;
      text.Location = new Point3d(0, 0, 0);
      var extends = text.GeometricExtents.ToRectangle();
      text.TransformBy(Matrix3d.Displacement(new Vector3d(-extends.Width / 2d, extends.Height / 2, 0)));
      return text;
    }

    private static Polyline CreateBoundingSquareOnCenter(Common.TransactionData tr, double side)
    {
      double halfedSide = side / 2;
      MyUtilities.Geometry.Point3d[] points =
      {
        new MyUtilities.Geometry.Point3d(-halfedSide, halfedSide, 0),
        new MyUtilities.Geometry.Point3d(-halfedSide, -halfedSide, 0),
        new MyUtilities.Geometry.Point3d(halfedSide, -halfedSide, 0),
        new MyUtilities.Geometry.Point3d(halfedSide, halfedSide, 0),
      };

      var ll = tr.CreateEntity<Polyline>();
      ll.AddPoints(points.Select(x => x.GetAs2d().ToCADPoint()).ToArray());
      ll.Closed = true;
      return ll;
    }

    private static Circle CreateBoundingCircleOnCenter(Common.TransactionData tr, double diameter)
    {
      var circle = tr.CreateEntity<Circle>();
      circle.Diameter = diameter;
      circle.Center = new Point3d();
      return circle;
    }

    /// <summary>
    /// Moves the entities perpendicular to the direction in the XY plane, whose Z is dropped first,
    /// by the outline radius plus 20% of the frame diagonal plus half that diagonal. Example: a
    /// frame of 0.56 gives a diagonal of about 0.792, and with diameter 0.3 the move is 0.15 +
    /// 0.158 + 0.396 ≈ 0.704.
    /// </summary>
    private static void MoveSymbolFromCenter(IEnumerable<Entity> entities, double diameter, double symbolWidth, Vector3d directionVector)
    {
      var paralelVector = directionVector.GetWithZ(0).CrossProduct(Vector3d.ZAxis).FromCADVector().GetUnitVector();
      var diagonal = symbolWidth * Math.Sqrt(2);
      var offset = diagonal * 0.2;
      var distance = ((diameter / 2) + offset + (diagonal / 2));
      Matrix3d move = Matrix3d.Displacement(paralelVector.Multiply(distance).ToCADVector());
      foreach (var entity in entities)
        entity.TransformBy(move);
    }

    public static IEnumerable<Entity> DrawPipeSymbol(Common.TransactionData tr, Pipe pipe, bool useRadiusOffset, bool is3d = false)
    {
      char result;
      // 7 is used when the pipe has no renovation record; the lookup also returns the letter shown
      // in the frame.
      var color = Autodesk.AutoCAD.Colors.Color.FromColor(ArtMassnahmeColors.GetArtMassnahmeColor(pipe.Abwasser.Sanierung?.ArtMassnahme ?? 7, out result));
      // Letter height plus 20% padding on each side: 0.4 + 2·0.08 = 0.56.
      var side = TextHeight + 2 * (TextHeight * 0.2);
      var text = CreateTextOnCenter(tr, result.ToString(), TextHeight);
      text.Color = color;
      var rect = CreateBoundingSquareOnCenter(tr, side);
      rect.Color = color;
      var entities = new List<Entity>() { text, rect };
      var verticalVector = pipe.StartPoint.GetVectorTo(pipe.EndPoint);
      var middleVector = verticalVector.Multiply(0.5);
      var moveVector = new MyUtilities.Geometry.Point3d().Add(pipe.StartPoint.GetAsVector().GetWithZ(0).Add(middleVector.GetWithZ(0))).GetAsVector();
      Matrix3d move = Matrix3d.Displacement(moveVector.ToCADVector());
      if (is3d)
      {
        var z = pipe.StartPoint.Z + middleVector.Z;
        move = move.PreMultiplyBy(Matrix3d.Displacement(new Vector3d(0, 0, z)));
      }
      entities.ForEach(x => x.TransformBy(move));

      // With useRadiusOffset false the clearance is measured from the pipe axis instead of the
      // pipe wall.
      MoveSymbolFromCenter(entities, useRadiusOffset ? pipe.Diameter : 0, side, verticalVector.ToCADVector());

      return entities;
    }

    public static IEnumerable<Entity> DrawShaftSymbol(Common.TransactionData tr, Shaft shaft, bool is3d = false)
    {
      char result;
      var color = Autodesk.AutoCAD.Colors.Color.FromColor(ArtMassnahmeColors.GetArtMassnahmeColor(shaft.Abwasser.Sanierung?.ArtMassnahme ?? 7, out result));
      var diameter = TextHeight + 2 * (TextHeight * 0.3);
      var text = CreateTextOnCenter(tr, result.ToString(), TextHeight);
      text.Color = color;
      var circle = CreateBoundingCircleOnCenter(tr, diameter);
      circle.Color = color;
      // Outline of the shaft itself; it is left out of the list moved below, so it stays on the
      // shaft center.
      var circle2 = tr.CreateEntity<Circle>();
      circle2.Diameter = shaft.Radius * 2 * 1;
      circle2.Color = color;
      var entities = new List<Entity>() { text, circle };
      var moveVector = shaft.Center.GetAs2d().GetWithHeight(0).GetAsVector();
      Matrix3d move = Matrix3d.Displacement(moveVector.ToCADVector());
      double z = 0;
      if (is3d)
      {
        var centerZ = shaft.Center.Z;
        z = shaft.CoverPoint.Z;
        move = move.PreMultiplyBy(Matrix3d.Displacement(new Vector3d(0, 0, centerZ)));
      }
      entities.ForEach(x => x.TransformBy(move));
      circle2.Center = new Point3d(shaft.Center.X, shaft.Center.Y, z);
      // (1,1,0) crossed with Z is (1,−1,0), so the marker is pushed diagonally toward +X and −Y.
      MoveSymbolFromCenter(entities, shaft.Radius * 2, diameter, new Vector3d(1, 1, 0));
      return new List<Entity>() { text, circle, circle2 };
    }
  }
}
