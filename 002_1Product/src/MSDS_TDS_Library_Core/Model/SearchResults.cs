/*
 * Data-contract search result: a total count and a list of DataSheet items. DataSheets stays null
 * until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model
{
    [DataContract]
    [KnownType(typeof(SearchResult))]
    public class SearchResult
    {
        [DataMember(Order = 1)]
        public int TotalResults { get; set; }

        [DataMember(Order = 2)]
        public IList<DataSheet> DataSheets { get; set; }

        public SearchResult() { }
    }
}
