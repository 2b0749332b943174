// Stand-in for the ParacadWorkshop model library (version 1.16), which the package registry does not
// serve. Written from how 003 draviTix calls it: NAS_NonDrawable_Default derives from NonDrawable
// and sets its Id.
namespace ParacadWorkshop.V1_16
{
    /// <summary> A model object that is not drawn, known by its id. </summary>
    public class NonDrawable
    {
        public string Id { get; set; }
    }
}
