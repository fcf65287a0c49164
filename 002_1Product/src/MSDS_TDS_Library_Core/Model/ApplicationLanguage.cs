/*
 * Data-contract model that pairs a language code with its description, serialized as Code then
 * Description. Two instances are equal only when both strings match exactly, using case-sensitive
 * ordinal comparison in which null equals null. ToString gives the description, or null when it
 * was never set.
 */
using System.Runtime.Serialization;

namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model
{
    [DataContract]
    [KnownType(typeof(ApplicationLanguage))]
    public class ApplicationLanguage
    {
        [DataMember(Order = 1)]
        public string Code { get; set; }

        [DataMember(Order = 2)]
        public string Description { get; set; }

        public ApplicationLanguage ()
        {
        }

        /// <summary>
        /// Stores both values as given, without checks, so either may be null or empty.
        /// </summary>
        public ApplicationLanguage (string code, string description)
        {
            this.Code = code;
            this.Description = description;
        }

        public override bool Equals (object obj)
        {
            bool result = false;
            var other = obj as ApplicationLanguage;
            if (other != null) {
                result = (this.Code == other.Code) && (this.Description == other.Description);
            }

            return result;
        }

        public override string ToString ()
        {
            return this.Description;
        }

    }
}
