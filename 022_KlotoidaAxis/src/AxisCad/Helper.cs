using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace AxisCad
{
    /// <summary>
    /// The axis tool's helpers. The angle, point and layer helpers are the ones 020 keeps in
    /// Alvolor.Helper (the same code), handed on there; the database and editor are the axis
    /// command's own, set by Klotoida.MyCommands before anything is drawn.
    /// </summary>
    public static class Helper
    {
        public static Editor editor;
        public static Database database;

        public static double DegreeToRad(double degree) => Alvolor.Helper.DegreeToRad(degree);

        public static double RadToGon(double rad) => Alvolor.Helper.RadToGon(rad);

        public static double GonToRad(double gon) => Alvolor.Helper.GonToRad(gon);

        public static Point2d ToPoint2d_Em(Point3d point) => Alvolor.Helper.ToPoint2d_Em(point);

        public static Point3d ToPoint3d_Em(Point2d point) => Alvolor.Helper.ToPoint3d_Em(point);

        public static Point2d GetCloserPoint(Point2d[] points, Point2d referentPoint) => Alvolor.Helper.GetCloserPoint(points, referentPoint);

        public static void CreateAndAssignALayer(string sLayerName, Autodesk.AutoCAD.Colors.Color color) => Alvolor.Helper.CreateAndAssignALayer(sLayerName, color);

        /// <summary>
        /// Erases the entity with this handle value (any entity). 0 stands for "nothing drawn yet"
        /// and an entity already erased stays as it is.
        /// </summary>
        public static void EraseObject(long handle)
        {
            if (handle == 0)
                return;
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                ObjectId id = database.GetObjectId(false, new Handle(handle), 0);
                if (!id.IsErased)
                    tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
        }
    }

    /// <summary>
    /// The same conversions as extension methods (point.ToPoint3d_Em()); Helper's are plain static
    /// methods, since its callers also name them bare through "using static AxisCad.Helper".
    /// </summary>
    public static class PointExtensions
    {
        public static Point2d ToPoint2d_Em(this Point3d point) => Helper.ToPoint2d_Em(point);

        public static Point3d ToPoint3d_Em(this Point2d point) => Helper.ToPoint3d_Em(point);
    }
}
