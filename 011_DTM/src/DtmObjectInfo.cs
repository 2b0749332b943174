/*
 * Carries a model's name together with its vertex and triangle counts.
 */
namespace DTM
{
    public class DtmObjectInfo
    {
        public string Name { get; set; }
        public int NumberOfVertices { get; set; }
        public int NumberOfTriangles { get; set; }
    }
}
