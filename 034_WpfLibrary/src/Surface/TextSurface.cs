/*
 * Renders text onto a flat rectangle in 3D space. A TextBlock is laid out to learn its size, which
 * is used directly in world units, and the builder's Origin is shifted to the rectangle's top-left
 * corner according to OriginAlignment. The other corners follow from the up direction and a side
 * axis perpendicular to it. The rectangle is a two-triangle mesh painted with a VisualBrush of the
 * TextBlock, optionally with a second, opposite-facing copy for the back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using MyUtilities.Geometry;

namespace WpfLibrary.Surface
{
    public class TextSurface
    {
        /// <summary>
        /// Maps the nine-way Alignment to its row; any value not listed falls back to Center.
        /// </summary>
        static VerticalAlignment getVertical(Alignment o)
        {
            VerticalAlignment va = VerticalAlignment.Center;
            switch (o)
            {
                case Alignment.TopLeft:
                case Alignment.TopCenter:
                case Alignment.TopRight:
                    va = VerticalAlignment.Top;
                    break;
                case Alignment.MiddleLeft:
                case Alignment.MiddleCenter:
                case Alignment.MiddleRight:
                    va = VerticalAlignment.Center;
                    break;
                case Alignment.BottomLeft:
                case Alignment.BottomCenter:
                case Alignment.BottomRight:
                    va = VerticalAlignment.Bottom;
                    break;
            }

            return va;
        }

        /// <summary>
        /// Maps the nine-way Alignment to its column; any value not listed falls back to Center.
        /// </summary>
        static HorizontalAlignment getHorizontal(Alignment o)
        {
            HorizontalAlignment ha = HorizontalAlignment.Center;
            switch (o)
            {
                case Alignment.TopLeft:
                case Alignment.MiddleLeft:
                case Alignment.BottomLeft:
                    ha = HorizontalAlignment.Left;
                    break;
                case Alignment.TopCenter:
                case Alignment.MiddleCenter:
                case Alignment.BottomCenter:
                    ha = HorizontalAlignment.Center;
                    break;
                case Alignment.TopRight:
                case Alignment.MiddleRight:
                case Alignment.BottomRight:
                    ha = HorizontalAlignment.Right;
                    break;
            }

            return ha;
        }

        /// <summary>
        /// Returns the top-left corner of a panel whose alignment point is topLeft: the panel
        /// extends right along xAxis and down against up, so Center moves back half the width and
        /// up half the height, while Right and Bottom move by the full amount, and Left or Top
        /// leave that offset at its default. For MiddleCenter with width 4 and height 2, the result
        /// is topLeft − 2·x̂ + 1·û.
        /// </summary>
        static Point3d AlignPosition(Point3d topLeft, Alignment alignment, Vector3d up, Vector3d xAxis, double width, double height)
        {
            HorizontalAlignment ha = getHorizontal(alignment);
            VerticalAlignment va = getVertical(alignment);
            Vector3d offsetX = default, offsetY = default;
            switch (ha)
            {
                case HorizontalAlignment.Center:
                    offsetX = xAxis.GetUnitVector().Multiply(-width / 2);
                    break;
                case HorizontalAlignment.Right:
                    offsetX = xAxis.GetUnitVector().Multiply(-width);
                    break;
            }

            switch (va)
            {
                case VerticalAlignment.Center:
                    offsetY = up.GetUnitVector().Multiply(height / 2);
                    break;
                case VerticalAlignment.Bottom:
                    offsetY = up.GetUnitVector().Multiply(height);
                    break;
            }

            topLeft = topLeft.Add(offsetX).Add(offsetY);
            return topLeft;
        }

        public ModelVisual3D Create(TextSurfaceBuilder b)
        {
            TextBlock tb = new TextBlock();
            tb.Text = b.Text;
            tb.Foreground = b.TextBrush;
            tb.FontSize = b.TextHeight;
            tb.FontFamily = b.Font;
            tb.HorizontalAlignment = getHorizontal(b.TextAlignment);
            tb.VerticalAlignment = getVertical(b.TextAlignment);
            tb.Padding = b.Padding;
            // Arrange lays the text out in a rectangle TextHeight·1000 wide and one font height
            // plus vertical padding tall; the resulting ActualWidth and ActualHeight become the
            // panel size in world units and are written back as the TextBlock's fixed Width and
            // Height.
            tb.Arrange(new System.Windows.Rect(0, 0, b.TextHeight * 1000, b.TextHeight + b.Padding.Top + b.Padding.Bottom));

            double height = tb.ActualHeight;
            double width = tb.ActualWidth;

            tb.Height = height;
            tb.Width = width;

            Vector3d up = b.UpDirection;
            // The side axis is perpendicular to up and Z; if up lies along Z, as with the
            // builder's default, the cross product is near zero and the X axis is used.
            Vector3d xaxis = up.CrossProduct(Vector3d.ZAxis);
            if (xaxis.Length < 0.0001)
                xaxis = Vector3d.XAxis;
            Point3d topleft = b.Origin;
            topleft = AlignPosition(topleft,b.OriginAlignment, up, xaxis, width, height);

            // Like AlignPosition, the edges use the unit vectors of up and xaxis, so their length
            // does not scale the panel.
            Point3d bottomleft = topleft.Add(up.GetUnitVector().Multiply(-height));
            Point3d topright = topleft.Add(xaxis.GetUnitVector().Multiply(width));
            Point3d bottomright = topright.Add(up.GetUnitVector().Multiply(-height));

            Point3d p0 = topleft;
            Point3d p1 = topright;
            Point3d p2 = bottomleft;
            Point3d p3 = bottomright;

            // Vertices are top-left, top-right, bottom-left and bottom-right, and the triangles
            // (0,2,1) and (2,3,1) share one winding, so both halves face the same way.
            MeshGeometry3D normalMesh = new MeshGeometry3D();
            normalMesh.Positions.Add(p0.GetAsPoint());
            normalMesh.Positions.Add(p1.GetAsPoint());
            normalMesh.Positions.Add(p2.GetAsPoint());
            normalMesh.Positions.Add(p3.GetAsPoint());
            normalMesh.TriangleIndices.Add(0);
            normalMesh.TriangleIndices.Add(2);
            normalMesh.TriangleIndices.Add(1);
            normalMesh.TriangleIndices.Add(2);
            normalMesh.TriangleIndices.Add(3);
            normalMesh.TriangleIndices.Add(1);

            // Texture coordinates put the text's top-left at (0,0) and its bottom-right at (1,1),
            // matching the vertex order.
            normalMesh.TextureCoordinates.Add(new System.Windows.Point(0, 0));
            normalMesh.TextureCoordinates.Add(new System.Windows.Point(1, 0));
            normalMesh.TextureCoordinates.Add(new System.Windows.Point(0, 1));
            normalMesh.TextureCoordinates.Add(new System.Windows.Point(1, 1));

            // The back side needs its own vertices because it uses different texture coordinates;
            // its triangles reverse the winding so they face the opposite direction.
            if (b.ShowBothSides)
            {
                int posIndex = normalMesh.Positions.Count;
                normalMesh.Positions.Add(p0.GetAsPoint());
                normalMesh.Positions.Add(p1.GetAsPoint());
                normalMesh.Positions.Add(p2.GetAsPoint());
                normalMesh.Positions.Add(p3.GetAsPoint());
                normalMesh.TriangleIndices.Add(posIndex);
                normalMesh.TriangleIndices.Add(posIndex + 1);
                normalMesh.TriangleIndices.Add(posIndex + 2);
                normalMesh.TriangleIndices.Add(posIndex + 3);
                normalMesh.TriangleIndices.Add(posIndex + 2);
                normalMesh.TriangleIndices.Add(posIndex + 1);

                // Swapping u from left to right makes the text read the right way round when seen
                // from behind; without it, the back shows mirrored text.
                if (b.FlipBackText)
                {
                    normalMesh.TextureCoordinates.Add(new System.Windows.Point(1, 0));
                    normalMesh.TextureCoordinates.Add(new System.Windows.Point(0, 0));
                    normalMesh.TextureCoordinates.Add(new System.Windows.Point(1, 1));
                    normalMesh.TextureCoordinates.Add(new System.Windows.Point(0, 1));
                }
                else
                {
                    normalMesh.TextureCoordinates.Add(new System.Windows.Point(0, 0));
                    normalMesh.TextureCoordinates.Add(new System.Windows.Point(1, 0));
                    normalMesh.TextureCoordinates.Add(new System.Windows.Point(0, 1));
                    normalMesh.TextureCoordinates.Add(new System.Windows.Point(1, 1));
                }
            }
            // Front and back triangles share this one material, which draws the TextBlock through
            // a VisualBrush.
            DiffuseMaterial frontMaterial = new DiffuseMaterial
            {
                Brush = new VisualBrush(tb)
            };
            ModelVisual3D modelVisual3D = new ModelVisual3D();
            modelVisual3D.Content = new GeometryModel3D(normalMesh, frontMaterial);
            return modelVisual3D;
        }
    }
}
