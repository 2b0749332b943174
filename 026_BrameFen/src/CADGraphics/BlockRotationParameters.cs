using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System;

namespace CADGraphics
{
    /// <summary> How a block reference is to be turned: so that its X axis runs along a direction. </summary>
    public class BlockRotationParameters
    {
        public Vector2d Direction { get; private set; }

        public static BlockRotationParameters CreateAlignDirection(Vector2d direction)
            => new BlockRotationParameters { Direction = direction };
    }

    public static class BlockRotationExtensions
    {
        /// <summary> Turns the block and its attributes about its insertion point. </summary>
        public static void Rotate(this BlockReference block, TransactionWrapper tw, BlockRotationParameters parameters)
        {
            double angle = Math.Atan2(parameters.Direction.Y, parameters.Direction.X) - block.Rotation;
            Matrix3d rotation = Matrix3d.Rotation(angle, Vector3d.ZAxis, block.Position);
            block.TransformBy(rotation);
            foreach (ObjectId id in block.AttributeCollection)
                tw.GetObjectWrite<AttributeReference>(id).TransformBy(rotation);
        }
    }
}
