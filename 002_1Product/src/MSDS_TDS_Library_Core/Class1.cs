/*
 * Declares an empty public class whose only constructor takes no arguments and does nothing.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;

namespace MSDS_TDS_Library_Core
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
