/*
 * Gives MJson subclasses static helpers for reading typed fields out of LitJson data and writing
 * them back. The keyed Parse overloads assign only when the key exists on an object node, so a
 * missing key leaves the caller's value in place, and conversion goes through UJson with its -1
 * and false fallbacks. Every list reader hands back a non-null list, built either from a JSON
 * array or from a string such as "[1,2,3]" split on commas. Nested objects are filled by calling
 * each instance's Parse(JsonData), and FormatArray writes elements through MPackage.Format so each
 * becomes a JSON object.
 */
using System;
using LitJson;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SolreLor
{
    /// <summary>
    /// 注意：对象类型为数组的key每次返回均为最新的obj,因为不是引用类型
    /// </summary>
    public abstract class MJson : MPackage
    {

        #region Jsom 解析 Parse
        /// <summary>
        /// 创建实例方法
        /// </summary>
        public delegate T CreateInstance<T>(JsonData jd);

        /// <summary>
        /// Out-of-range ints wrap in the short cast, for example 70000 becomes 4464.
        /// </summary>
        public static void Parse(JsonData jd, string key, ref short value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                value = (short)UJson.ToInt(jd[key]);
        }

        public static void Parse(JsonData jd, string key, ref int value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                value = UJson.ToInt(jd[key]);
        }

        public static void Parse(JsonData jd, string key, ref bool value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                value = UJson.ToBool(jd[key]);
        }

        public static void Parse(JsonData jd, string key, ref long value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                value = UJson.ToLong(jd[key]);
        }

        public static void Parse(JsonData jd, string key, ref float value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                value = UJson.ToFloat(jd[key]);
        }

        public static void Parse(JsonData jd, string key, ref double value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                value = UJson.ToDouble(jd[key]);
        }

        /// <summary>
        /// Objects and arrays arrive as their JSON text through UJson.ToString, so a nested
        /// structure can be kept in a string field.
        /// </summary>
        public static void Parse(JsonData jd, string key, ref string value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                value = UJson.ToString(jd[key]);
        }

        public static void Parse(JsonData jd, string key, ref byte[] value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                value = UJson.ToBytes(jd[key]);
        }

        /// <summary>
        /// Returns null both for a missing key and for a jd that is not an object; callers treat
        /// that null as "absent".
        /// </summary>
        public static JsonData ParseSubData(JsonData jd, string key)
        {
            if (UJson.JsonDataContainsKey(jd, key))
                return jd[key];
            else
                return null;
        }

        /// <summary>
        /// isString selects a field holding serialized JSON text, which is read with Parse(string);
        /// otherwise the field must be a nested object parsed directly. A missing or empty string
        /// field replaces data with a fresh instance, while a missing nested object leaves data as
        /// it was.
        /// </summary>
        public static void Parse<T>(JsonData jd, string key, ref T data, bool isString = false) where T : MJson, new()
        {
            if (isString)
            {
                string info = string.Empty;
                MJson.Parse(jd, key, ref info);
                if (string.IsNullOrEmpty(info))
                {
                    data = new T();
                    return;
                }
                // An existing instance is parsed into rather than replaced.
                if (data == null)
                    data = new T();
                data.Parse(info);
            }
            else
            {
                JsonData d = MJson.ParseSubData(jd, key);
                if (d == null)
                    return;
                if (data == null)
                    data = new T();
                data.Parse(d);
            }

        }

        /// <summary>
        /// With isString the field is text such as "[1,2,\"3\"]": brackets and quotes are stripped
        /// and the rest is split on commas into 1, 2 and 3, each passed through
        /// StringUtils.StringToInt. Since UJson.ToString returns array nodes as JSON text, a real
        /// JSON array also works on this path. An absent key or empty string yields an empty list.
        /// </summary>
        public static void Parse(JsonData jd, string key, ref List<int> list, bool isString = false)
        {
            if (isString)
            {
                string data = string.Empty;
                MJson.Parse(jd, key, ref data);
                list = new List<int>();
                if (string.IsNullOrEmpty(data))
                    return;
                data = data.Replace("[", "").Replace("]", "").Replace("\"", "");
                string[] strArray = data.Split(new char[] { ',' });
                if (strArray == null || strArray.Length == 0) return;
                for (int i = 0; i < strArray.Length; i++)
                    list.Add(SolreLor.StringUtils.StringToInt(strArray[i]));
            }
            else
            {
                JsonData d = MJson.ParseSubData(jd, key);
                if (d == null)
                {
                    list = new List<int>();
                    return;
                }
                MJson.ParseArray(d, ref list);
            }
        }

        /// <summary>
        /// Same string handling as the int version but without trimming, so "[a, b]" gives "a" and
        /// " b" with its leading space.
        /// </summary>
        public static void Parse(JsonData jd, string key, ref List<string> list, bool IsString = false)
        {
            if (IsString)
            {
                string data = string.Empty;
                MJson.Parse(jd, key, ref data);
                list = new List<string>();
                if (string.IsNullOrEmpty(data))
                    return;
                // Quotes are stripped here, so "[\"a\",\"b\"]" yields items a and b.
                data = data.Replace("[", "").Replace("]", "").Replace("\"", "");
                string[] strArray = data.Split(new char[] { ',' });
                if (strArray == null || strArray.Length == 0) return;
                for (int i = 0; i < strArray.Length; i++)
                    list.Add(strArray[i]);
            }
            else
            {
                JsonData d = MJson.ParseSubData(jd, key);
                if (d == null)
                {
                    list = new List<string>();
                    return;
                }
                MJson.ParseArray(d, ref list);
            }

        }

        /// <summary>
        /// A missing key gives a new empty list; a key whose value is not an array leaves the list
        /// cleared and empty.
        /// </summary>
        public static void ParseArray<T>(JsonData jd, string key, ref List<T> list) where T : MJson, new()
        {
            JsonData d = MJson.ParseSubData(jd, key);
            if (d == null)
            {
                list = new List<T>();
                return;
            }
            MJson.ParseArray<T>(d, ref list);
        }

        /// <summary>
        /// The action builds each element from its own JSON, so a different subclass can be chosen
        /// per element; Parse is still called on whatever it returns.
        /// </summary>
        public static void ParseArray<T>(JsonData jd, string key, ref List<T> list, CreateInstance<T> action) where T : MJson, new()
        {
            JsonData d = MJson.ParseSubData(jd, key);
            if (d == null)
            {
                list = new List<T>();
                return;
            }
            MJson.ParseArray<T>(d, ref list, action);
        }

        public static void ParseArray(JsonData jd, ref List<int> list)
        {
            // Reuses the caller's list by clearing it, so other holders of that list see the
            // change; a node that is not an array leaves it empty.
            if (list == null) list = new List<int>();
            else list.Clear();
            if (jd == null || !jd.IsArray)
                return;
            for (int i = 0; i < jd.Count; i++)
            {
                JsonData d = jd[i];
                // Cast directly by LitJson rather than through UJson.ToInt, so string-typed
                // numbers get none of UJson's parsing here.
                list.Add((int)d);
            }
        }

        public static void ParseArray(JsonData jd, ref List<string> list)
        {
            if (list == null) list = new List<string>();
            else list.Clear();
            if (jd == null || !jd.IsArray)
                return;
            for (int i = 0; i < jd.Count; i++)
            {
                JsonData d = jd[i];
                // Uses JsonData.ToString directly rather than UJson.ToString, which is the one
                // that turns objects and arrays into ToJson text.
                list.Add(d.ToString());
            }
        }

        public static void ParseArray<T>(JsonData jd, ref List<T> list) where T : MJson, new()
        {
            if (list == null) list = new List<T>();
            else list.Clear();
            if (jd == null || !jd.IsArray)
                return;
            for (int i = 0; i < jd.Count; i++)
            {
                JsonData d = jd[i];
                // Each element gets a fresh instance, so nothing carries over from the list's
                // previous contents.
                var data = new T();
                data.Parse(d);
                list.Add(data);
            }
        }

        public static void ParseArray<T>(JsonData jd, ref List<T> list, CreateInstance<T> action) where T : MJson, new()
        {
            if (list == null) list = new List<T>();
            else list.Clear();
            // A null factory leaves the list empty even when the array has items.
            if (jd == null || !jd.IsArray || action == null)
                return;
            for (int i = 0; i < jd.Count; i++)
            {
                JsonData d = jd[i];
                T data = action(d);
                data.Parse(d);
                list.Add(data);
            }
        }

        #endregion

        #region Jsom 格式化 Format
        /// <summary>
        /// <remarks> 使用此方法，传递String类型或将OnFormat方法中数据转换成String类型</remarks>
        /// </summary>
        public static void Format(JsonWriter writer, string key, int value)
        {
            // Writes the property name and then the value, so it belongs between WriteObjectStart
            // and WriteObjectEnd, which is where MPackage.Format runs OnFormat.
            writer.WritePropertyName(key);
            writer.Write(value);
        }

        public static void Format(JsonWriter writer, string key, double value)
        {
            writer.WritePropertyName(key);
            writer.Write(value);
        }

        public static void Format(JsonWriter writer, string key, long value)
        {
            writer.WritePropertyName(key);
            writer.Write(value);
        }

        public static void Format(JsonWriter writer, string key, bool value)
        {
            writer.WritePropertyName(key);
            writer.Write(value);
        }

        public static void Format(JsonWriter writer, string key, ulong value)
        {
            writer.WritePropertyName(key);
            writer.Write(value);
        }

        public static void Format(JsonWriter writer, string key, decimal value)
        {
            writer.WritePropertyName(key);
            writer.Write(value);
        }

        public static void Format(JsonWriter writer, string key, string value)
        {
            writer.WritePropertyName(key);
            writer.Write(value);
        }

        public static void FormatArray<T>(JsonWriter writer, string key, List<T> value) where T : MJson
        {
            // A null list writes nothing, not even the key, so the property is omitted; an empty
            // list writes the key with [].
            if (value == null) return;
            writer.WritePropertyName(key);
            writer.WriteArrayStart();
            for (int i = 0; i < value.Count; i++)
            {
                // Each element is written as a full object through MPackage.Format, which calls
                // that element's OnFormat.
                value[i].Format(writer);
            }
            writer.WriteArrayEnd();
        }

        /// <summary>
        /// Standalone form returning the array's JSON text; a null list gives an empty string
        /// rather than "[]".
        /// </summary>
        public static string FormatArray<T>(List<T> value) where T : MJson
        {
            if (value == null) return string.Empty;
            JsonWriter writer = new JsonWriter();
            writer.WriteArrayStart();
            for (int i = 0; i < value.Count; i++)
            {
                value[i].Format(writer);
            }
            writer.WriteArrayEnd();
            return writer.ToString();
        }


        #endregion
    }
}
