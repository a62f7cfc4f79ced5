/*
 * Reads an optional "conversion" object from item JSON into a converter type and a result map of
 * item id to count. When the field is absent, Initialized stays false and ConvertResult stays an
 * empty dictionary.
 */
using Tools.WorkWithFiles;
using System.Collections.Generic;

namespace Models.Items.ItemComponents
{
    public class ConversionOfItem
    {
        public bool       Initialized;
        public string     ConverterType;
        public Dictionary<string, int> ConvertResult = new Dictionary<string, int>();

        public ConversionOfItem(JSONObject json)
        {
            Initialized = false;
            if (!json.HasField("conversion")) return;

            var obj  = json["conversion"];
            ConverterType = MyJsonHelper.GetStringField(obj, "converter_type", string.Empty);
            ConvertResult = MyJsonHelper.GetDictStringInt(obj, "convert_result");
            Initialized = true;
        }
    }
}
