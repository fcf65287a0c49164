/*
 * Selects whether a search targets MSDS or TDS data sheets.
 */
namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model
{
    public enum SearchModeEnum
    {
        Msds,
        Tds
    }
}
