using System.Collections.Generic;

namespace DTM.DTM.MassCalculations
{
    /// <summary>
    /// The EntityDrawBuffer class is a lightweight geometry collector to prepare data for the MassCalculationResultPresenter.
    /// It collects SolidTriangle entities. 
    /// <remarks> 
    /// Using a buffer is important for performance.
    /// Because cut and fill areas are intertwined, drawing them while computing cut and fill would lead to lock-ups
    /// </remarks>
    /// </summary>
    internal class EntityDrawBuffer
    {
        /// <summary>
        /// Exposes the buffered triangles in insertion order; the list itself is returned, so
        /// entries added later become visible to anyone still enumerating it.
        /// </summary>
        public IEnumerable<SolidTriangleParams> SolidTriangleEntity
        {
            get { return _solidTriangles; }
        }

        private readonly List<SolidTriangleParams> _solidTriangles = new List<SolidTriangleParams>();

        /// <summary>
        /// Adds a solid triangle to buffer
        /// </summary>
        /// <param name="triangle"> 
        /// triangle to be stored in the buffer
        /// </param>
        /// <param name="cut">
        /// cut value (download) of the triangle
        /// </param>
        /// <param name="fill">
        /// fill value (upload) of the triangle
        /// </param>
        public void AddSolidTriangle(TriangleDtm triangle, double cut, double fill)
        {
            // Nothing is drawn here; the triangle is only recorded so that drawing can happen
            // after all cut and fill values are computed.
            _solidTriangles.Add(new SolidTriangleParams(triangle, cut, fill));
        }

        /// <summary>
        /// A structure is used because it eliminates the overhead plus a structure does not need more memory 
        /// </summary>
        public struct SolidTriangleParams
        {
            public TriangleDtm Triangle { get; }
            public double Cut { get; }
            public double Fill { get; }
            
            public SolidTriangleParams(TriangleDtm triangle, double cut, double fill)
            {
                Triangle = triangle;
                Cut = cut;
                Fill = fill;
            }
        }
    }
}
