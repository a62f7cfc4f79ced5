/*
 * Describes a producer from JSON: localized name, resource ranges by name, a product size range
 * read with the extra arguments 0 and 1, and whether it destroys itself when empty (false when
 * absent).
 */
using System.Collections.Generic;
using Models.Base;
using Tools.WorkWithFiles;


namespace Models {
    public class ProducerTemplate {
        public ProducerTemplate(JSONObject json) {
            LocalizedName = MyJsonHelper.GetStringField(json, "localized_name", string.Empty);
            Resources = MyJsonHelper.GetDictStringRange(json["resources"]);
            ProductSize = MyJsonHelper.GetRange(json["product_size"], 0, 1);
            SelfDestroyWhenEmpty = MyJsonHelper.GetBoolField(json, "destroy_when_empty", false);
        }

        public string LocalizedName { get; private set; }
        public Dictionary<string, Range> Resources { get; private set; }
        public Range ProductSize { get; private set; }
        public bool SelfDestroyWhenEmpty { get; set; }
        /// <summary>
        /// Not read from JSON, so it stays null until assigned.
        /// </summary>
        public List<string> DefaultPrefab { get; set; }
    }
}
