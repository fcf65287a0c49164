/*
 * Data-contract set of descriptive strings for one data sheet: product name, search configuration
 * data, category, document type and brand. All are plain strings, serialized in that order.
 */
using System.Runtime.Serialization;

namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model
{
    [DataContract]
    [KnownType(typeof(SheetInformation))]
    public class SheetInformation
    {
        [DataMember(Order = 1)]
        public string ProductName { get; set; }

        [DataMember(Order = 2)]
        public string SearchConfigData { get; set; }

        [DataMember(Order = 3)]
        public string Category { get; set; }

        [DataMember(Order = 4)]
        public string DocumentType { get; set; }

        [DataMember(Order = 5)]
        public string Brand { get; set; }
    }
}
