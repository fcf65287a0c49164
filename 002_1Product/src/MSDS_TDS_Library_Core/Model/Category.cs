/*
 * Data-contract name/value pair that can only be built with both values. Equality needs Name and
 * Value to match by case-sensitive ordinal comparison, with two nulls counting as equal. ToString
 * yields Name.
 */
using System.Runtime.Serialization;

namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model
{
    [DataContract]
    [KnownType(typeof(Category))]
    public class Category
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Value { get; set; }

        public Category (string name, string value)
        {
            Name = name;
            Value = value;
        }

        public override bool Equals (object obj)
        {
            bool result = false;
            var other = obj as Category;
            if (other != null) {
                result = (this.Name == other.Name) && (this.Value == other.Value);
            }

            return result;
        }

        public override string ToString ()
        {
            return Name;
        }
    }
}
