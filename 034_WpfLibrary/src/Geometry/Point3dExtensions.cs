using System.Windows.Media.Media3D;

using MyUtilities.Geometry;

namespace WpfLibrary
{
    /// <summary> 016's point as the WPF point the meshes take. </summary>
    static class Point3dExtensions
    {
        public static Point3D GetAsPoint(this Point3d p) => new Point3D(p.X, p.Y, p.Z);
    }
}
