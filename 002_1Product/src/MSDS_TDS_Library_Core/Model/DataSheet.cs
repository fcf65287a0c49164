/*
 * Data-contract record for one data sheet: a file name, a download string and its nested
 * SheetInformation, serialized in that order.
 */
using System.Runtime.Serialization;

namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model
{
    [DataContract]
    [KnownType(typeof(DataSheet))]
    public class DataSheet
    {
        [DataMember(Order = 1)]
        public string FileName { get; set; }

        [DataMember(Order = 2)]
        public string DownloadFile { get; set; }

        [DataMember(Order = 3)]
        public SheetInformation SheetInformation { get; set; }

    }
}
