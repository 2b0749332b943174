namespace MyUtilities.Extensions
{
    public static class GlobalExtensions
    {
        /// <summary> Degrees times this give radians. </summary>
        public const double _toRad = System.Math.PI / 180.0;
    }
}
