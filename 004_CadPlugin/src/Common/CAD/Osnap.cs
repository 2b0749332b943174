/*
 * Each value is a distinct power of two, so modes can be OR-combined into one integer; None = 0
 * means no mode.
 */
namespace CadPlugin.Common.CAD
{
    public enum Osnap
    {
        None = 0,
        EndPoint = 1,
        MidPoint = 2,
        Center = 4,
        Node = 8,
        Quadrant = 16,
        Intersection = 32,
        Insertion = 64,
        Perpendicular = 128,
        Tangent = 256,
        Nearest = 512,
        GeometricCenter = 1024,
        ApparentIntersection = 2048,
        Extension = 4096,
        Parallel = 8192,
        SuppressCurrentSettings = 16384,
    }
}
