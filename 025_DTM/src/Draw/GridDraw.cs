/*
 * Drapes a regular XY grid over a triangulated terrain and draws it as colored 3D faces in model
 * space. Draw first finds the terrain's Z range and builds grid nodes from the terrain bounds. It
 * then lifts each node onto the triangle that contains it and keeps only cells whose four corners
 * landed on the terrain. Finally it writes one Face per kept cell inside a single transaction.
 * SetColor bins each face against that Z range, so _zMin and _zMax must be filled before any face
 * is colored.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using System;

namespace DTM.Draw
{
    public class GridDraw : DrawBase
    {
        /// <summary>
        /// Node spacing in drawing units; Draw copies these into the instance fields at the start
        /// of each call.
        /// </summary>
        public static double GridCellSizeX = 3;
        public static double GridCellSizeY = 3;

        /// <summary>
        /// Five height bands from lowest to highest, each covering 20 percent of the terrain's Z
        /// range.
        /// </summary>
        public static Color Color1 = Color.FromRgb(10, 10, 200);
        public static Color Color2 = Color.FromRgb(10, 200, 10);
        public static Color Color3 = Color.FromRgb(140, 200, 10);
        public static Color Color4 = Color.FromRgb(200, 140, 10);
        public static Color Color5 = Color.FromRgb(200, 10, 10);

        private double _gridCellSizeX;
        private double _gridCellSizeY;

        private GridPoint[,] _gridPoints;
        private List<GridCell> _gridCells;

        private double _zMin;
        private double _zMax;
        public override void Draw(DtmObject dtmObject)
        {
            _gridCellSizeX = GridCellSizeX;
            _gridCellSizeY = GridCellSizeY;
            

            // Seeds the range from the vertex stored under key 0, so that key must exist in
            // Vertices.
            _zMin = dtmObject.Vertices[0].Z;
            _zMax = dtmObject.Vertices[0].Z;

            foreach (KeyValuePair<int, Point3d> vertice in dtmObject.Vertices)
            {
                if (vertice.Value.Z > _zMax)
                {
                    _zMax = vertice.Value.Z;
                }

                if (vertice.Value.Z < _zMin)
                {
                    _zMin = vertice.Value.Z;
                }
            }
            
            // Each axis gets the span divided by the spacing, rounded up. A 10-unit span at
            // spacing 3 gives 4 nodes at offsets 0, 3, 6 and 9, so the last node can fall short of
            // the maximum edge.
            _gridPoints = new GridPoint
                [(int) Math.Ceiling((dtmObject.xMax - dtmObject.xMin)/_gridCellSizeX),
                    (int) Math.Ceiling((dtmObject.yMax - dtmObject.yMin)/_gridCellSizeY)];

            for (int i = 0; i < _gridPoints.GetLength(0); i++)
            {
                for (int j = 0; j < _gridPoints.GetLength(1); j++)
                {

                    // Nodes start flat at Z 0 and unmarked; DrapePoint later sets their height and
                    // flag.
                    _gridPoints[i, j] = new GridPoint()
                    {
                        Point = new Point3d(dtmObject.xMin + i*_gridCellSizeX, dtmObject.yMin + j*_gridCellSizeY, 0),
                        IsOnDtm = false
                    };

                }
            }

            foreach (var gridPoint in _gridPoints)
            {
                DrapePoint(gridPoint, dtmObject);
            }

            _gridCells = new List<GridCell>();

            // Stops one short on each axis because every cell reads its neighbours at i+1 and j+1.
            for (int i = 0; i < _gridPoints.GetLength(0) - 1; i++)
            {
                for (int j = 0; j < _gridPoints.GetLength(1) - 1; j++)
                {

                    // Any undraped corner skips the cell, so areas outside the triangulation leave
                    // gaps instead of faces dropping to Z 0.
                    if (!_gridPoints[i, j].IsOnDtm || !_gridPoints[i, j + 1].IsOnDtm || !_gridPoints[i + 1, j].IsOnDtm || !_gridPoints[i + 1, j + 1].IsOnDtm)
                    {
                        continue;
                    }

                    var gridCell =new GridCell()
                    {
                        Point1 = _gridPoints[i, j].Point,
                        Point2 = _gridPoints[i, j + 1].Point,
                        Point3 = _gridPoints[i + 1, j].Point,
                        Point4 = _gridPoints[i + 1, j + 1].Point,
                        P1 = $"{i}#{j}",
                        P2 = $"{i}#{j+1}",
                        P3 = $"{i+1}#{j}",
                        P4 = $"{i+1}#{j+1}"
                    };

                    _gridCells.Add(gridCell);
                }
            }

            var doc = Application.DocumentManager.MdiActiveDocument;
            var t = doc.Database;
            using (var trans = t.TransactionManager.StartTransaction())
            {
                var bt = trans.GetObject(t.BlockTableId, OpenMode.ForRead) as BlockTable;
                var btr =
                    trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                foreach (var gridCell in _gridCells)
                {

                    // Corners are passed in the order 1, 2, 4, 3 so the face runs around the
                    // cell's outline instead of crossing its diagonal. The face object is disposed
                    // once it has been handed to the transaction.
                    using (var face = new Face(gridCell.Point1, gridCell.Point2, gridCell.Point4,
                                                                        gridCell.Point3, true, true, true,
                                                                        true))
                    {
                        btr.AppendEntity(face);
                        trans.AddNewlyCreatedDBObject(face, true);

                        // The layer name joins a fixed prefix with the terrain name, so each
                        // terrain gets its own grid layer.
                        Utility.Helper.CreateAndAssignALayer("123_DGM_Gelände_" + dtmObject.Name + "_Grid", Color.FromRgb(0, 255, 0));
                        face.Layer = "123_DGM_Gelände_" + dtmObject.Name + "_Grid";

                        SetColor(face, gridCell);

                    }
                }

                // Without this commit the appended faces are discarded when the transaction ends.
                trans.Commit();
            }
        }

        private void SetColor(Face face, GridCell gridCell)
        {

            // Colors by the highest of the four corners, not their average.
            var zMax = gridCell.Point1.Z;

            if (gridCell.Point2.Z > zMax)
            {
                zMax = gridCell.Point2.Z;
            }

            if (gridCell.Point3.Z > zMax)
            {
                zMax = gridCell.Point3.Z;
            }

            if (gridCell.Point4.Z > zMax)
            {
                zMax = gridCell.Point4.Z;
            }

            // With a terrain range of 100 to 150 and a cell top of 120, the value is 40, which
            // selects Color3. A cell reaching the top vertex gives 100 and selects Color5.
            var percentage = (zMax - _zMin) / (_zMax - _zMin) * 100;

            if (percentage < 20)
            {
                face.Color = Color1;
            }
            else if (percentage >= 20 && percentage < 40)
            {
                face.Color = Color2;
            }
            else if (percentage >= 40 && percentage < 60)
            {
                face.Color = Color3;
            }
            else if (percentage >= 60 && percentage < 80)
            {
                face.Color = Color4;
            }
            else if (percentage >= 80)
            {
                face.Color = Color5;
            }
        }

        private void DrapePoint(GridPoint gPoint, DtmObject dtmObject)
        {

            // Finds the bucket of the terrain's own lookup grid, sized by its GridCellSize, that
            // covers this node, and tests only the triangles listed in that bucket.
            var arr = dtmObject.TriangleGrid[(int)((gPoint.Point.X - dtmObject.xMin) / dtmObject.GridCellSize), (int)((gPoint.Point.Y - dtmObject.yMin) / dtmObject.GridCellSize)];
            
            foreach (var i in arr)
            {
                var triangle = dtmObject.Triangles[i];

                // Containment is tested in XY only, and the first containing triangle wins. A node
                // inside no triangle keeps Z 0 and stays unmarked.
                if (Utility.Helper.PointInTriangle(Utility.Helper.ToPoint2d_Em(gPoint.Point),
                            Utility.Helper.ToPoint2d_Em(triangle.Point0),
                            Utility.Helper.ToPoint2d_Em(triangle.Point1),
                            Utility.Helper.ToPoint2d_Em(triangle.Point2)))
                {
                    gPoint.Point = ProjectPointToTriangle(triangle, gPoint.Point);
                    gPoint.IsOnDtm = true;
                    break;
                }
            }
            
        }

        private Point3d ProjectPointToTriangle(TriangleDtm triangle, Point3d point)
        {
            // Two edge vectors that share Point0. Their cross product is normal to the triangle's
            // plane whichever way each vector points.
            var a = new Utility.LineInfo3D(triangle.Point1, triangle.Point0).GetVector3d();
            var b = new Utility.LineInfo3D(triangle.Point2, triangle.Point0).GetVector3d();

            var normalVector = a.CrossProduct(b);

            var normalX = normalVector.X;
            var normalY = normalVector.Y;
            var normalZ = normalVector.Z;

            var planeX = triangle.Point0.X;
            var planeY = triangle.Point0.Y;
            var planeZ = triangle.Point0.Z;

            var pointX = point.X;
            var pointY = point.Y;

            // Solves the plane equation nx(x-x0) + ny(y-y0) + nz(z-z0) = 0 for z at the node's XY.
            var z = planeZ - (normalX*(pointX - planeX) + normalY*(pointY - planeY))/normalZ;

            return new Point3d(point.X, point.Y, z);
        }

        /// <summary>
        /// These overrides have empty bodies, so calling them on a grid drawing does nothing.
        /// </summary>
        public override void FlipEdge(DtmObject dtmObject, Point2d clickPoint, long handle)
        {

        }

        public override void GetMemento(Save.MementoDtmObject memento)
        {
        }

        public override void SetMemento(Save.MementoDtmObject memento)
        {
        }
    }
}
