/*
 * Marks whether an operation is an import or an export.
 */
namespace Autotrack.Views.ExportModels
{
    public enum IOType
    {
        Import,
        Export
    }
}
