/*
 * Identifies the file formats the converter distinguishes: LandXML, DA40 and DA21.
 */
namespace FileConverter
{
    public enum FileType
    {
        LandXML = 0, DA40, DA21,
    }
}
