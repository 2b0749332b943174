/*
 * Holds the settings that Cylinder3d.Create reads, behind chainable setters that each return the
 * same builder; some setters keep dependent values consistent or ignore invalid input.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using MyUtilities.Geometry;

namespace WpfLibrary.Solid
{
    public class CylinderModelBuilder
    {
        public Point3d BottomCenter { get => bottomCenter; private set => bottomCenter = value; }
        Point3d bottomCenter = new Point3d();
        /// <summary>
        /// The cylinder axis; Cylinder3d uses it as the local z axis of the mesh.
        /// </summary>
        public Vector3d Direction { get; private set; } = new Vector3d(0, 1, 0);
        public double Radius { get; private set;} = 1;
        /// <summary>
        /// SetRadius and SetDiameter always update Radius and Diameter together, so either one can
        /// be read.
        /// </summary>
        public double Diameter { get; private set; } = 2;
        public double Steps { get; private set; } = 36;
        public double Height { get; private set; } = 1;

        public double AngleDeg { get; private set; } = 5;
        public double AngleRad { get; private set; } = Math.PI * 2 / 72;

        public bool CreateBaseCircle { get; private set; } = true;

        public Brush Brush { get; private set; } = Brushes.Black;

        public Material Material { get; private set; } = new DiffuseMaterial(Brushes.Black);

        public CylinderModelBuilder SetOrigin(Point3d bottomCenter) { BottomCenter = bottomCenter; return this; }
        public CylinderModelBuilder SetDirection(Vector3d zDirection) { Direction = zDirection;  return this; }
        public CylinderModelBuilder SetRadius(double radius) { Radius = radius; Diameter = radius * 2; return this; }
        public CylinderModelBuilder SetDiameter(double diameter) { Diameter = diameter; Radius = diameter / 2; return this; }
        /// <summary>
        /// Zero or negative heights are ignored and the previous Height is kept.
        /// </summary>
        public CylinderModelBuilder SetHeight(double height) { if (height > 0) Height = height; return this; }
        /// <summary>
        /// Replaces Material with a diffuse material of the given brush; the Brush property is not
        /// changed.
        /// </summary>
        public CylinderModelBuilder SetDiffuseMaterial(Brush brush) { Material = new DiffuseMaterial(brush); return this; }
        public CylinderModelBuilder SetMaterial(Material material) { Material = material; return this; }
        public CylinderModelBuilder IncludeBaseCircle(bool include) { CreateBaseCircle = include; return this; }
        /// <summary>
        /// Non-positive counts are ignored; otherwise both angle properties are recomputed so that
        /// Steps times the step angle is one full turn, e.g. 72 steps give 5 degrees and 2π/72
        /// radians.
        /// </summary>
        public CylinderModelBuilder SetStepsCount(int steps)
        {
            if (steps > 0)
            {
                Steps = steps;
                AngleDeg = 360.0 / Steps;
                AngleRad = 2.0 * Math.PI / Steps;
            }

            return this; 
        }
    }
}
