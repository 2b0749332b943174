/*
 * Four groups that data is sorted into for PDF support.
 */
namespace Profiler.PDFSupport
{
    public enum DataGroup
    {
        BoschungLinks,
        FahrbahnLinks,
        FahrbahnRechts,
        BoschungRechts
    }
}
