/*
 * Builds a closed cylinder as a WPF ModelVisual3D from the settings of a CylinderModelBuilder. The
 * mesh is generated in a local frame whose z axis is the cylinder axis, with the base centre at
 * the origin and the top centre at z = Height. The finished visual is placed in the world by the
 * matrix of a ModelSpace3d built from the builder's Direction and BottomCenter. Each loop step
 * adds one fan triangle to each end cap and one quad to the side, using fresh vertex copies so
 * every face carries its own texture coordinates.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

using MyUtilities.Geometry;

namespace WpfLibrary.Solid
{

    public class Cylinder3d
    {
        public ModelVisual3D Create(CylinderModelBuilder builder)
        {
            // When Direction lies along the Z axis, its cross product with Z is near zero, so the
            // X axis is taken instead to keep a usable frame.
            Vector3d xaxis = builder.Direction.CrossProduct(Vector3d.ZAxis);
            if (xaxis.Length < 0.0001) xaxis = Vector3d.XAxis;
            Vector3d yaxis = xaxis.CrossProduct(builder.Direction);
            yaxis = yaxis.Negate();
            var space = new ModelSpace3d(xaxis, yaxis, builder.Direction, builder.BottomCenter);
            Point3d loc = space.WorldToModel(builder.BottomCenter);

            MeshGeometry3D triangleMesh = new MeshGeometry3D();

            double r = builder.Radius;
            double h = builder.Height;
            double a = builder.AngleRad;

            // Indices 0 and 1 are the two cap centres that every fan triangle refers to; their
            // texture coordinate (0.5, 0.5) is the middle of the cap texture.
            triangleMesh.Positions.Add(new Point3D(0,0,0));
            triangleMesh.TextureCoordinates.Add(new System.Windows.Point(0.5, 0.5));
            triangleMesh.Positions.Add(new Point3D(0,0,builder.Height));
            triangleMesh.TextureCoordinates.Add(new System.Windows.Point(0.5, 0.5));

            int p0 = 0;
            int p1 = 0;
            // Indices 2 and 3 seed the first step: p0 and p1 point at the rim points at angle 0 on
            // both caps, and each iteration copies its previous rim points from p0 and p1.
            triangleMesh.Positions.Add(new Point3D(r, 0, 0));
            triangleMesh.TextureCoordinates.Add(new System.Windows.Point(0, 1));
            p0 = triangleMesh.Positions.Count - 1;
            triangleMesh.Positions.Add(new Point3D(r, 0, h));
            triangleMesh.TextureCoordinates.Add(new System.Windows.Point(0, 1));
            p1 = triangleMesh.Positions.Count - 1;
            double angle = 0;
            // The loop covers Steps × AngleRad radians; after SetStepsCount this is exactly one
            // turn, e.g. 36 steps of π/18.
            for (int i = 1; i <= builder.Steps; i++)
            {
                angle += a;
                double yangle = Math.Sin(angle);
                double yangle_prev = Math.Sin(angle - a);
                double xangle = Math.Cos(angle);
                double xangle_prev = Math.Cos(angle - a);

                double x = r * xangle;
                double y = r * yangle;
                Point3d topPoint = new Point3d(x, y, 0);
                triangleMesh.Positions.Add(topPoint.GetAsPoint());
                int p0i = triangleMesh.Positions.Count - 1;
                triangleMesh.Positions.Add(triangleMesh.Positions[p0]);
                int p0zi = triangleMesh.Positions.Count - 1;
                // The order new rim point, previous rim point, centre winds clockwise seen from
                // +z, so this cap faces away from the cylinder towards −z.
                triangleMesh.TriangleIndices.Add(p0i);
                triangleMesh.TriangleIndices.Add(p0zi);
                triangleMesh.TriangleIndices.Add(0);
                // Cap texture coordinates map the unit circle into the unit square, e.g. angle 0
                // gives (1, 0.5) and angle π/2 gives (0.5, 1); the new point uses the current
                // angle and the copied point the previous one.
                triangleMesh.TextureCoordinates.Add(new System.Windows.Point(xangle / 2 + 0.5, yangle / 2 + 0.5));
                triangleMesh.TextureCoordinates.Add(new System.Windows.Point(xangle_prev / 2 + 0.5, yangle_prev / 2 + 0.5));

                Point3d btmPoint = new Point3d(x, y, h);
                triangleMesh.Positions.Add(btmPoint.GetAsPoint());
                int p1i = triangleMesh.Positions.Count - 1;
                triangleMesh.Positions.Add(triangleMesh.Positions[p1]);
                int p1zi = triangleMesh.Positions.Count - 1;
                // Centre and previous point are swapped relative to the z = 0 cap, so this
                // triangle winds counterclockwise seen from +z and the far cap faces +z.
                triangleMesh.TriangleIndices.Add(p1i);
                triangleMesh.TriangleIndices.Add(1);
                triangleMesh.TriangleIndices.Add(p1zi);
                triangleMesh.TextureCoordinates.Add(new System.Windows.Point(xangle / 2 + 0.5, yangle / 2 + 0.5));
                triangleMesh.TextureCoordinates.Add(new System.Windows.Point(xangle_prev / 2 + 0.5, yangle_prev / 2 + 0.5));

                // The side quad gets its own four copies, in the order new top, previous top,
                // previous base, new base, because its texture coordinates differ from those of
                // the caps.
                triangleMesh.Positions.Add(triangleMesh.Positions[p1i]);
                triangleMesh.Positions.Add(triangleMesh.Positions[p1zi]);
                triangleMesh.Positions.Add(triangleMesh.Positions[p0zi]);
                triangleMesh.Positions.Add(triangleMesh.Positions[p0i]);
                triangleMesh.TextureCoordinates.Add(new System.Windows.Point(i / builder.Steps, 0));
                triangleMesh.TextureCoordinates.Add(new System.Windows.Point((i-1) / builder.Steps, 0));
                triangleMesh.TextureCoordinates.Add(new System.Windows.Point(1, (i - 1) / builder.Steps));
                triangleMesh.TextureCoordinates.Add(new System.Windows.Point(1, (i) / builder.Steps));
                int p2i = triangleMesh.Positions.Count - 1;
                // After this reassignment p0zi refers to the copy of the new base point and p0i to
                // the copy of the previous base point; the two triangles split the quad along the
                // diagonal from new top to previous base and wind so the side faces away from the
                // axis.
                p1i = p2i - 3;
                p1zi = p2i - 2;
                p0zi = p2i;
                p0i = p2i - 1;
                triangleMesh.TriangleIndices.Add(p1i);
                triangleMesh.TriangleIndices.Add(p0i);
                triangleMesh.TriangleIndices.Add(p0zi);
                triangleMesh.TriangleIndices.Add(p0i);
                triangleMesh.TriangleIndices.Add(p1i);
                triangleMesh.TriangleIndices.Add(p1zi);

                // The next step copies its previous rim points from these indices, so they must
                // refer to points at the current angle.
                p0 = p0zi;
                p1 = p1i;
            }

            ModelVisual3D cylinder = new ModelVisual3D();
            cylinder.Content = new GeometryModel3D(triangleMesh, builder.Material);
            // The transform carries the local frame into world space; the mesh positions
            // themselves stay in local coordinates.
            MatrixTransform3D mt = new MatrixTransform3D(((IMatrix3d)space.ModelMatrix).Source);
            cylinder.Transform = mt;
            RotateTransform3D rt = new RotateTransform3D(
                new AxisAngleRotation3D(new Vector3D(0,1,0), 90));
            TranslateTransform3D tt = new TranslateTransform3D(new Vector3D(1, 2, 3));
            return cylinder;
        }
    }
}
