/*
 * Holds a 3D frame of unit axes and a center, and converts points and vectors between model and
 * world coordinates. Both matrices are built once in the constructor, the world-to-model one by
 * inverting the other, and ModelMatrix and WorldMatrix hand out those struct values. Vectors lose
 * the translation, while points keep it.
 */
namespace MyUtilities.Geometry
{
    public class ModelSpace3d
    {
        #region Properties

        public Matrix3d ModelMatrix => modelToWorld;

        public Matrix3d WorldMatrix => worldToModel;

        public Vector3d XAxis { get; private set; }

        public Vector3d YAxis { get; private set; }

        public Vector3d ZAxis { get; private set; }

        private Matrix3d modelToWorld { get; set; }

        private Matrix3d worldToModel { get; set; }
        #endregion Properties

        #region Constructors

        public ModelSpace3d(Vector3d xAxis, Vector3d yAxis, Vector3d zAxis, Point3d center)
        {
            XAxis = xAxis.GetUnitVector();
            YAxis = yAxis.GetUnitVector();
            ZAxis = zAxis.GetUnitVector();

            modelToWorld = Matrix3d.Create(XAxis, YAxis, ZAxis, center);

            // Coplanar axes leave no inverse, so construction throws at this step.
            worldToModel = modelToWorld.CreateInverted();
        }

        #endregion Constructors

        #region Methods

        public Point3d WorldToModel(Point3d p)
        {
            return worldToModel.Transform(p);
        }

        public Point3d ModelToWorld(Point3d p)
        {
            return modelToWorld.Transform(p);
        }

        public Vector3d WorldToModel(Vector3d v)
        {
            return worldToModel.Transform(v);
        }

        public Vector3d ModelToWorld(Vector3d v)
        {
            return modelToWorld.Transform(v);
        }

        #endregion Methods
    }
}
