/*
 * Identifies which standard applies: none, or one of two standard editions.
 */
namespace Autotrack.Models.Standards
{
    public enum StandardVersion
    {
        NotStandard,
        Standard2001,
        Standard2020
    }
}
