using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using MyUtilities.Geometry;

namespace WpfLibrary.Terrain3d
{
    /// <summary>
    /// The colour of the terrain by height: one pixel per grid point, from LowColor at the lowest
    /// point to HighColor at the highest. Rows of the bitmap run from the highest Y down, so the
    /// image lies over the mesh's X/Y texture coordinates.
    /// </summary>
    public class AltitudeTerrainMap
    {
        public Color LowColor { get; set; } = Colors.Green;
        public Color HighColor { get; set; } = Colors.Brown;

        public BitmapSource CreateFromTerrain(Point3d[,] points)
        {
            int rows = points.GetLength(0), cols = points.GetLength(1);
            double minZ = double.MaxValue, maxZ = double.MinValue;
            foreach (var p in points)
            {
                minZ = Math.Min(minZ, p.Z);
                maxZ = Math.Max(maxZ, p.Z);
            }
            bool yRunsWithRows = points[rows - 1, 0].Y >= points[0, 0].Y;
            var pixels = new byte[rows * cols * 4];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                {
                    double t = maxZ > minZ ? (points[r, c].Z - minZ) / (maxZ - minZ) : 0;
                    int i = ((yRunsWithRows ? rows - 1 - r : r) * cols + c) * 4;
                    pixels[i] = (byte)(LowColor.B + t * (HighColor.B - LowColor.B));
                    pixels[i + 1] = (byte)(LowColor.G + t * (HighColor.G - LowColor.G));
                    pixels[i + 2] = (byte)(LowColor.R + t * (HighColor.R - LowColor.R));
                    pixels[i + 3] = 255;
                }
            return BitmapSource.Create(cols, rows, 96, 96, PixelFormats.Bgra32, null, pixels, cols * 4);
        }
    }
}
