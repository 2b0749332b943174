/*
 * Keeps a 2D frame of unit axes and a center, and converts points and vectors between that model
 * frame and world coordinates. The constructor builds the model-to-world matrix once and inverts
 * it once, so later calls only transform; parallel axes make that inversion throw during
 * construction.
 */
namespace MyUtilities.Geometry
{
    public class ModelSpace2d
    {
        #region Properties

        public Vector2d XAxis { get; private set; }

        public Vector2d YAxis { get; private set; }

        private Matrix2d modelToWorld { get; set; }

        private Matrix2d worldToModel { get; set; }

        #endregion Properties

        #region Constructors

        public ModelSpace2d(Vector2d xAxis, Vector2d yAxis, Point2d center)
        {
            // Normalizing here means neither the stored axes nor the matrix carry any scaling.
            XAxis = xAxis.GetUnitVector();
            YAxis = yAxis.GetUnitVector();

            modelToWorld = Matrix2d.Create(XAxis, YAxis, center);

            worldToModel = modelToWorld.CreateInverted();
        }

        #endregion Constructors

        #region Methods

        public Point2d WorldToModel(Point2d p)
        {
            return worldToModel.Transform(p);
        }

        public Point2d ModelToWorld(Point2d p)
        {
            return modelToWorld.Transform(p);
        }

        public Vector2d WorldToModel(Vector2d p)
        {
            return worldToModel.Transform(p);
        }

        public Vector2d ModelToWorld(Vector2d p)
        {
            return modelToWorld.Transform(p);
        }

        #endregion Methods
    }
}
