/*
 * Turns a grid of Point3d values into textured WPF geometry for a terrain. Two methods tile every
 * grid cell with two triangles, while GenerateHeight2dProjection covers the whole grid with a
 * single rectangle. In every case the texture coordinates are the points' X and Y. The front
 * material is an ImageBrush over the bitmap that the AltitudeTerrainMap builds from the same
 * points, and an optional brush paints the back faces.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

using MyUtilities.Geometry;

namespace WpfLibrary.Terrain3d
{
    public class TerrainModel
    {
        public TerrainModel()
        { }

        /// <summary>
        /// For a grid of rows × cols points, this adds (rows−1)·(cols−1) cells, each with four new
        /// positions and six indices; e.g. a 3×4 grid gives 6 cells, 24 positions and 36 indices.
        /// Grids with fewer than two rows or columns give an empty mesh. Vertices are not shared
        /// between cells, so each cell holds its own copies of its corners.
        /// </summary>
        public GeometryModel3D GenerateModel(AltitudeTerrainMap terrainColorMap, Point3d[,] points, Brush backBrush = null)
        {
            MeshGeometry3D triangleMesh = new MeshGeometry3D();

            int rowCount = points.GetLength(0);
            int colCount = points.GetLength(1);

            // define all triangles
            for (int irow = 1; irow < rowCount; irow++)
            {
                for (int icol = 1; icol < colCount; icol++)
                {

                    // pt0 and pt2 lie on the previous row and pt1 and pt3 on the current one,
                    // spanning columns icol−1 to icol.
                    Point3D pt0 = points[irow - 1, icol - 1].GetAsPoint();
                    Point3D pt1 = points[irow, icol - 1].GetAsPoint();
                    Point3D pt2 = points[irow - 1, icol].GetAsPoint();
                    Point3D pt3 = points[irow, icol].GetAsPoint();

                    int posIndex = 0;
                    // Positions are stored in the order pt0, pt2, pt1, pt3, so the indices below
                    // form the triangles pt0-pt1-pt2 and pt1-pt3-pt2 with matching winding.
                    triangleMesh.Positions.Add(pt0);
                    posIndex = triangleMesh.Positions.Count - 1;
                    triangleMesh.Positions.Add(pt2);
                    triangleMesh.Positions.Add(pt1);
                    triangleMesh.Positions.Add(pt3);
                    triangleMesh.TriangleIndices.Add(posIndex);
                    triangleMesh.TriangleIndices.Add(posIndex + 2);
                    triangleMesh.TriangleIndices.Add(posIndex + 1);
                    triangleMesh.TriangleIndices.Add(posIndex + 2);
                    triangleMesh.TriangleIndices.Add(posIndex + 3);
                    triangleMesh.TriangleIndices.Add(posIndex + 1);

                    // World X and Y serve as texture coordinates, so together with the
                    // bounding-box-relative viewport below, the bitmap is stretched over the X and
                    // Y range of the grid.
                    triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt0.X, pt0.Y));
                    triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt2.X, pt2.Y));
                    triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt1.X, pt1.Y));
                    triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt3.X, pt3.Y));
                }
            }

            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            sw.Stop();
            Console.WriteLine(String.Format("Terrain defined in {0}", sw.ElapsedMilliseconds));

            BitmapSource bmp = terrainColorMap.CreateFromTerrain(points);

            ImageBrush ib = new ImageBrush();
            ib.ImageSource = bmp;
            // RelativeToBoundingBox with the viewport (0,0,1,1) fits exactly one copy of the image
            // over the bounding box of the texture coordinates.
            ib.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
            ib.Viewport = new System.Windows.Rect(0, 0, 1, 1);

            DiffuseMaterial frontMaterial = new DiffuseMaterial(ib);

            GeometryModel3D terrainModel = new GeometryModel3D(triangleMesh, frontMaterial);
            // Without a back brush no BackMaterial is set, so back faces are not drawn.
            if (backBrush != null)
            {
                DiffuseMaterial backMaterial = new DiffuseMaterial(backBrush);
                terrainModel.BackMaterial = backMaterial;
            }

            return terrainModel;

        }
        /// <summary>
        /// Builds one rectangle from the grid's four corner points, each passed through GetOnZ(-2),
        /// and paints it with the whole terrain bitmap. An empty grid makes the corner lookups
        /// throw IndexOutOfRangeException because rowCount − 1 or colCount − 1 is −1, and a single
        /// point gives four identical corners.
        /// </summary>
        public GeometryModel3D GenerateHeight2dProjection(
            AltitudeTerrainMap terrainColorMap, Point3d[,] points, Brush backBrush = null)
        {
            MeshGeometry3D triangleMesh = new MeshGeometry3D();

            int rowCount = points.GetLength(0);
            int colCount = points.GetLength(1);

            // define all triangles
            double z0 = -2;
            Point3D pt0 = points[0, 0].GetOnZ(z0).GetAsPoint();
            Point3D pt1 = points[rowCount - 1, 0].GetOnZ(z0).GetAsPoint();
            Point3D pt2 = points[0, colCount - 1].GetOnZ(z0).GetAsPoint();
            Point3D pt3 = points[rowCount - 1, colCount - 1].GetOnZ(z0).GetAsPoint();

            int posIndex = 0;
            // Uses the same vertex order and triangle indices as one cell of GenerateModel, with
            // the grid corners in place of neighbouring points.
            triangleMesh.Positions.Add(pt0);
            posIndex = triangleMesh.Positions.Count - 1;
            triangleMesh.Positions.Add(pt2);
            triangleMesh.Positions.Add(pt1);
            triangleMesh.Positions.Add(pt3);
            triangleMesh.TriangleIndices.Add(posIndex);
            triangleMesh.TriangleIndices.Add(posIndex + 2);
            triangleMesh.TriangleIndices.Add(posIndex + 1);
            triangleMesh.TriangleIndices.Add(posIndex + 2);
            triangleMesh.TriangleIndices.Add(posIndex + 3);
            triangleMesh.TriangleIndices.Add(posIndex + 1);

            // The corners' X and Y become the texture coordinates, so the bitmap is stretched
            // between them.
            triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt0.X, pt0.Y));
            triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt2.X, pt2.Y));
            triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt1.X, pt1.Y));
            triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt3.X, pt3.Y));

            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            sw.Stop();
            Console.WriteLine(String.Format("Terrain defined in {0}", sw.ElapsedMilliseconds));
            BitmapSource bmp = terrainColorMap.CreateFromTerrain(points);

            ImageBrush ib = new ImageBrush();
            ib.ImageSource = bmp;
            ib.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
            ib.Viewport = new System.Windows.Rect(0, 0, 1, 1);

            DiffuseMaterial frontMaterial = new DiffuseMaterial(ib);

            GeometryModel3D terrainModel = new GeometryModel3D(triangleMesh, frontMaterial);
            if (backBrush != null)
            {
                DiffuseMaterial backMaterial = new DiffuseMaterial(backBrush);
                terrainModel.BackMaterial = backMaterial;
            }

            return terrainModel;
        }

        /// <summary>
        /// Builds the same per-cell mesh, texture and materials as GenerateModel.
        /// </summary>
        public GeometryModel3D GenerateRectanglePoints(
            AltitudeTerrainMap terrainColorMap, Point3d[,] points, Brush backBrush = null)
        {
            MeshGeometry3D triangleMesh = new MeshGeometry3D();

            int rowCount = points.GetLength(0);
            int colCount = points.GetLength(1);

            double hr = 0.01;
            double hc = 0.01;
            // define all triangles
            for (int irow = 1; irow < rowCount; irow++)
            {
                for (int icol = 1; icol < colCount; icol++)
                {

                    Point3d pt = points[irow, icol];

                    Point3D pt0 = points[irow - 1, icol - 1].GetAsPoint();
                    Point3D pt1 = points[irow, icol - 1].GetAsPoint();
                    Point3D pt2 = points[irow - 1, icol].GetAsPoint();
                    Point3D pt3 = points[irow, icol].GetAsPoint();

                    int posIndex = 0;
                    triangleMesh.Positions.Add(pt0);
                    posIndex = triangleMesh.Positions.Count - 1;
                    triangleMesh.Positions.Add(pt2);
                    triangleMesh.Positions.Add(pt1);
                    triangleMesh.Positions.Add(pt3);
                    triangleMesh.TriangleIndices.Add(posIndex);
                    triangleMesh.TriangleIndices.Add(posIndex + 2);
                    triangleMesh.TriangleIndices.Add(posIndex + 1);
                    triangleMesh.TriangleIndices.Add(posIndex + 2);
                    triangleMesh.TriangleIndices.Add(posIndex + 3);
                    triangleMesh.TriangleIndices.Add(posIndex + 1);

                    triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt0.X, pt0.Y));
                    triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt2.X, pt2.Y));
                    triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt1.X, pt1.Y));
                    triangleMesh.TextureCoordinates.Add(new System.Windows.Point(pt3.X, pt3.Y));
                }
            }

            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            sw.Stop();
            Console.WriteLine(String.Format("Terrain defined in {0}", sw.ElapsedMilliseconds));

            BitmapSource bmp = terrainColorMap.CreateFromTerrain(points);

            ImageBrush ib = new ImageBrush();
            ib.ImageSource = bmp;
            ib.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
            ib.Viewport = new System.Windows.Rect(0, 0, 1, 1);

            DiffuseMaterial frontMaterial = new DiffuseMaterial(ib);

            GeometryModel3D terrainModel = new GeometryModel3D(triangleMesh, frontMaterial);
            if (backBrush != null)
            {
                DiffuseMaterial backMaterial = new DiffuseMaterial(backBrush);
                terrainModel.BackMaterial = backMaterial;
            }

            return terrainModel;
        }
    }
}
