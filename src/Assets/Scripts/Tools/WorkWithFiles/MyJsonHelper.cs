/*
 * Converts between JSONObject trees and plain game values in both directions. The readers look up
 * a field by name and fall back to a default, an empty collection or a fixed value when the field
 * is absent. The list and dictionary readers also treat an explicit JSON null as absent. The
 * vector and color readers build on GetListFloatField, and GetDictStringRange builds on GetRange.
 * Each writer builds one new JSONObject per call and attaches it to the given object, in most
 * cases under a field name.
 */
using System.Collections.Generic;
using Models.Base;
using UnityEngine;

namespace Tools.WorkWithFiles
{
    /// <summary>
    /// Some methods take a this parameter and can be called as extension methods, for example
    /// jsonObj.GetIntField("x"); the rest have to be called through the class.
    /// </summary>
    public static class MyJsonHelper
    {
        //Json to custom
        public static JSONObject GetJsonObjField(JSONObject jsonObj, string field)
        {
            if (jsonObj.HasField(field))
            {
                return jsonObj[field];
            }

            // A missing field yields a new empty JSONObject rather than null.
            return new JSONObject();
        }

        public static int GetIntField(this JSONObject jsonObj, string field, int defaultValue = 0)
        {
            // Only presence is checked here, so unlike the list and dictionary readers, a field
            // holding JSON null is still read.
            if (jsonObj.HasField(field))
            {
                // The cast truncates toward zero, so 3.9 is read as 3 and -1.5 as -1.
                return (int)jsonObj[field].n;
            }

            return defaultValue;
        }

        public static float GetFloatField(this JSONObject jsonObj, string field, float defaultValue = 0)
        {
            if (jsonObj.HasField(field))
            {
                return jsonObj[field].n;
            }

            return defaultValue;
        }

        public static bool GetBoolField(JSONObject jsonObj, string field, bool defaultValue = false)
        {
            if (jsonObj.HasField(field))
            {
                return jsonObj[field].b;
            }

            return defaultValue;
        }

        public static string GetStringField(this JSONObject jsonObj, string field, string defaultValue = "")
        {
            if (jsonObj.HasField(field))
            {
                // When the field is present, its str value is returned and the default is not
                // used.
                return jsonObj[field].str;
            }

            return defaultValue;
        }

        public static List<float> GetListFloatField(JSONObject jsonObj, string field)
        {
            List<float> result = new List<float>();

            // A missing field and an explicit JSON null both give an empty list, and the elements
            // are read in array order.
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (JSONObject obj in jsonObj[field].list)
                {
                    result.Add(obj.n);
                }

                return result;
            }

            return result;
        }

        public static Vector3 GetVector3Field(this JSONObject jsonObj, string field)
        {
            List<float> values = GetListFloatField(jsonObj, field);

            // A non-empty array is read as its first three numbers in x, y, z order, the order
            // AddVector3 writes. An absent, null or empty field gives Vector3.zero.
            if (values.Count > 0)
            {
                return new Vector3(values[0], values[1], values[2]);
            }

            return Vector3.zero;
        }

        public static Color GetColorField(JSONObject jsonObj, string field)
        {
            List<float> values = GetListFloatField(jsonObj, field);

            if (values.Count > 0)
            {
                // Four numbers are read as r, g, b, a in the order AddColor writes them. An
                // absent, null or empty field gives white.
                return new Color(values[0], values[1], values[2], values[3]);
            }

            return Color.white;
        }

        public static Color GetColorHexField(JSONObject jsonObj, string field)
        {
            Color color = Color.white;
            // The field is read as a string, with an empty default, and parsed as an HTML color
            // string such as "#FF8800". The parse result is written into color through the out
            // parameter.
            ColorUtility.TryParseHtmlString(GetStringField(jsonObj, field), out color);

            return color;
        }

        public static List<int> GetListIntField(JSONObject jsonObj, string field)
        {
            List<int> result = new List<int>();

            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (JSONObject obj in jsonObj[field].list)
                {
                    // Each element is truncated to int in the same way as GetIntField.
                    result.Add((int)obj.n);
                }

                return result;
            }

            return result;
        }

        public static List<bool> GetListBoolField(JSONObject jsonObj, string field)
        {
            List<bool> result = new List<bool>();

            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (JSONObject obj in jsonObj[field].list)
                {
                    result.Add(obj.b);
                }

                return result;
            }

            return result;
        }

        public static List<string> GetListStringField(this JSONObject jsonObj, string field)
        {
            List<string> result = new List<string>();

            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (JSONObject obj in jsonObj[field].list)
                {
                    result.Add(obj.str);
                }

                return result;
            }

            return result;
        }

        public static Dictionary<string, float> GetDictStringFloat(JSONObject jsonObj, string field)
        {
            Dictionary<string, float> result = new Dictionary<string, float>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject obj = jsonObj[field];

                // Keys and values are paired by index, keys[i] with list[i], so the two must stay
                // in step. A repeated key keeps the value that comes last, because the indexer
                // overwrites.
                for (int i = 0; i < obj.list.Count; i++)
                {
                    result[obj.keys[i]] = obj.list[i].f;
                }
                return result;
            }

            return result;
        }

        public static Dictionary<string, int> GetDictStringInt(JSONObject jsonObj, string field)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject obj = jsonObj[field];

                for (int i = 0; i < obj.list.Count; i++)
                {
                    // Values are truncated to int, so 2.9 is stored as 2.
                    result[obj.keys[i]] = (int)obj.list[i].n;
                }
                return result;
            }

            return result;
        }

        public static Dictionary<string, bool> GetDictStringBool(JSONObject jsonObj, string field)
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject obj = jsonObj[field];

                for (int i = 0; i < obj.list.Count; i++)
                {
                    result[obj.keys[i]] = obj.list[i].b;
                }
                return result;
            }

            return result;
        }

        public static Dictionary<string, JSONObject> GetDictStringObject(this JSONObject jsonObj, string field)
        {
            Dictionary<string, JSONObject> result = new Dictionary<string, JSONObject>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject obj = jsonObj[field];

                for (int i = 0; i < obj.list.Count; i++)
                {
                    // The child JSONObjects are stored as they are, not converted.
                    result[obj.keys[i]] = obj.list[i];
                }
                return result;
            }

            return result;
        }

        public static Dictionary<string, string> GetDictStringString(JSONObject jsonObj, string field)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject obj = jsonObj[field];

                for (int i = 0; i < obj.list.Count; i++)
                {
                    result[obj.keys[i]] = obj.list[i].str;
                }
                return result;
            }

            return result;
        }

        public static Dictionary<string, float> ConvertToDictStringFloat(JSONObject jsonObj)
        {
            Dictionary<string, float> result = new Dictionary<string, float>();
            // Unlike the Get variants, the Convert methods take the object itself and check
            // neither presence nor null. They read every key with the same index pairing, and a
            // later duplicate key wins.
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = jsonObj.list[i].f;
            }

            return result;
        }

        public static Dictionary<string, int> ConvertToDictStringInt(JSONObject jsonObj)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                // Numbers are truncated to int here as well.
                result[jsonObj.keys[i]] = (int)jsonObj.list[i].n;
            }

            return result;
        }

        public static Dictionary<string, bool> ConvertToDictStringBool(JSONObject jsonObj)
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = jsonObj.list[i].b;
            }

            return result;
        }

        public static Dictionary<string, JSONObject> ConvertToDictStringObject(this JSONObject jsonObj)
        {
            Dictionary<string, JSONObject> result = new Dictionary<string, JSONObject>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = jsonObj.list[i];
            }

            return result;
        }

        public static Dictionary<string, string> ConvertToDictStringString(JSONObject jsonObj)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = jsonObj.list[i].str;
            }

            return result;
        }

        public static Dictionary<string, Range> GetDictStringRange(JSONObject jsonObj)
        {
            Dictionary<string, Range> result = new Dictionary<string, Range>();
            // Each key's value is read with GetRange's defaults, so an entry without min or max
            // gets 0 and 1.
            var keys = jsonObj.keys;
            foreach (string key in keys)
            {
                result[key] = GetRange(jsonObj[key]);
            }
            return result;
        }

        public static Range GetRange(this JSONObject jsonObj, int minDefault = 0, int maxDefault = 1)
        {
            Range range = new Range();
            // Min and max are read separately and truncated to int: {"min": 2.7} gives Min 2 with
            // the default Max 1, and {} gives 0 to 1.
            range.Min = !jsonObj.HasField("min") ? minDefault : (int)jsonObj["min"].n;
            range.Max = !jsonObj.HasField("max") ? maxDefault : (int)jsonObj["max"].n;
            return range;

        }

        public static bool HasFiled(JSONObject jsonObj, string field)
        {
            // True only when the field exists and is not JSON null, the same test that the list
            // and dictionary readers use.
            return jsonObj.HasField(field) && !jsonObj[field].IsNull;
        }

        //Custom to json
        public static void AddDictionaryStringString(JSONObject jsonObj, Dictionary<string, string> dict, string fieldName)
        {
            JSONObject obj = new JSONObject();
            foreach (var keyValuePair in dict)
            {
                // An empty dictionary still produces a nested object, which is attached with no
                // fields.
                obj.AddField(keyValuePair.Key, keyValuePair.Value);
            }
            // The dictionary becomes a nested object attached under fieldName.
            jsonObj.AddField(fieldName, obj);
        }

        public static void AddDictionaryStringString(JSONObject jsonObj, Dictionary<string, string> dict)
        {
            JSONObject obj = new JSONObject();
            foreach (var keyValuePair in dict)
            {
                obj.AddField(keyValuePair.Key, keyValuePair.Value);
            }
            // Without a field name, the nested object is appended with Add rather than attached
            // under a name.
            jsonObj.Add(obj);
        }

        public static void AddDictionaryStringInt(JSONObject jsonObj, Dictionary<string, int> dict, string fieldName)
        {
            JSONObject obj = new JSONObject();
            foreach (var keyValuePair in dict)
            {
                obj.AddField(keyValuePair.Key, keyValuePair.Value);
            }
            jsonObj.AddField(fieldName, obj);
        }

        public static void AddDictionaryStringFloat(JSONObject jsonObj, Dictionary<string, float> dict, string fieldName)
        {
            JSONObject obj = new JSONObject();
            foreach (var keyValuePair in dict)
            {
                obj.AddField(keyValuePair.Key, keyValuePair.Value);
            }
            jsonObj.AddField(fieldName, obj);
        }

        public static void AddDictionaryStringBool(JSONObject jsonObj, Dictionary<string, bool> dict, string fieldName)
        {
            JSONObject obj = new JSONObject();
            foreach (var keyValuePair in dict)
            {
                obj.AddField(keyValuePair.Key, keyValuePair.Value);
            }
            jsonObj.AddField(fieldName, obj);
        }

        public static void AddListFloat(JSONObject jsonObj, List<float> inputList, string fieldName)
        {
            // The new object is typed as ARRAY before any element is added, so the field holds an
            // array even when the input list is empty.
            JSONObject obj = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var element in inputList)
            {
                obj.Add(element);
            }
            jsonObj.AddField(fieldName, obj);
        }

        public static void AddListInt(JSONObject jsonObj, List<int> inputList, string fieldName)
        {
            JSONObject obj = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var element in inputList)
            {
                obj.Add(element);
            }
            jsonObj.AddField(fieldName, obj);
        }

        public static void AddListString(JSONObject jsonObj, List<string> inputList, string fieldName)
        {
            JSONObject obj = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var element in inputList)
            {
                obj.Add(element);
            }
            jsonObj.AddField(fieldName, obj);
        }

        public static void AddVector3(this JSONObject jsonObj, Vector3 inputVector3, string fieldName)
        {
            // Written as a three-number array in x, y, z order, which GetVector3Field reads back.
            JSONObject obj = new JSONObject(JSONObject.Type.ARRAY);
            obj.Add(inputVector3.x);
            obj.Add(inputVector3.y);
            obj.Add(inputVector3.z);
            jsonObj.AddField(fieldName, obj);
        }

        public static void AddColor(JSONObject jsonObj, Color color, string fieldName)
        {
            // Written as r, g, b, a, the order GetColorField reads back.
            JSONObject obj = new JSONObject(JSONObject.Type.ARRAY);
            obj.Add(color.r);
            obj.Add(color.g);
            obj.Add(color.b);
            obj.Add(color.a);
            jsonObj.AddField(fieldName, obj);
        }
    } //class end
} //namespace end
