/*
 * Data-contract name/value pair that AppSettings stores under each SettingKey and Helper builds
 * from JSON string arrays. ToString yields Name, while equality looks only at Value.
 */
using System.Runtime.Serialization;

namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model
{
    [DataContract]
    [KnownType(typeof(Setting))]
    public class Setting
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Value { get; set; }

        public Setting()
        {
        }

        public Setting(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public override bool Equals(object obj)
        {
            bool result = false;
            var other = obj as Setting;
            if(other != null)
            {
                // Name is ignored, so Setting("Dutch", "nl") equals Setting("Nederlands", "nl"),
                // and two settings with null Values are equal.
                result = this.Value == other.Value;
            }

            return result;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
