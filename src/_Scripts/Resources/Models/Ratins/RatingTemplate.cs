/*
 * Reads a rating's Google and Apple identifiers from JSON, each falling back to an empty string
 * when its key is absent.
 */
using Tools.WorkWithFiles;

namespace Models.Ratins {
    public class RatingTemplate {
        public RatingTemplate(JSONObject json) {
            GoogleID = MyJsonHelper.GetStringField(json, "goolge_id", string.Empty);
            AppleID = MyJsonHelper.GetStringField(json, "apple_id", string.Empty);
        }

        public string GoogleID { get; set; }
        public string AppleID { get; set; }
    }
}
