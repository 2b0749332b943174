/*
 * Lets a type expose a WPF Matrix3D through a read-only Source property.
 */
namespace MyUtilities.Geometry
{
    public interface IMatrix3d
    {
        System.Windows.Media.Media3D.Matrix3D Source { get; }
    }
}
