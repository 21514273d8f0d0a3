/*
 * Converts LitJson nodes to plain values with fixed fallbacks: a null node gives -1, false or an
 * empty string. A string holding a number is parsed, and a failed parse is logged and turned into
 * -1. MJson's typed Parse helpers route every field through these methods, so these fallbacks are
 * what parsed models receive.
 */
using System;
using System.Globalization;
using LitJson;
using UnityEngine;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace SolreLor
{
    public class UJson
    {

        /// <summary>
        /// 判断存在键
        /// </summary>
        public static bool JsonDataContainsKey(JsonData jd, string key)
        {
            if (jd == null || !jd.IsObject)
                return false;
            // Only object nodes have keys; arrays and scalars report false.
            return jd.Keys.Contains(key);
        }

        public static string ToString(JsonData jd)
        {
            if (jd == null) return string.Empty;
            if (jd.IsObject)//如果解析的是对象则转成json字符串
                return jd.ToJson();
            else//解析的是基础类型则直接转成字符串
                return jd.IsArray ? jd.ToJson() : jd.ToString();
        }

        public static long ToLong(JsonData jd)
        {
            //只有int long 类型索引可能会丢失,string型先转换一遍在解析取值
            if (jd == null)
                return -1;
            // "123" gives 123 while "12a" is logged and gives -1, so a genuine -1 cannot be told
            // apart from a failure.
            if (jd.IsString)
            {
                long value = -1;
                if (!long.TryParse((string)jd, out value))
                {
                    value = -1;
                    LogUtils.Log("ToLong error. jd = " + (string)jd);
                }
                return value;
            }
            else if (jd.IsLong)
                return (long)jd;
            else//int
                return (int)jd;
        }

        public static float ToFloat(JsonData jd)
        {
            if (jd == null)
                return -1;
            if (jd.IsString)
            {
                float value = -1f;
                // Invariant culture makes "1.5" parse the same on every device locale; "1,5" fails
                // and gives -1.
                if (!float.TryParse((string)jd, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    value = -1f;
                    LogUtils.Log("ToFloat error. jd = " + (string)jd);
                }
                return value;
            }
            else if (jd.IsInt)
                return (int)jd;
            else//float
                return (float)(double)jd;
        }

        public static double ToDouble(JsonData jd)
        {
            if (jd == null)
                return -1;
            if (jd.IsString)
            {
                double value = -1d;
                if (!double.TryParse((string)jd, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    value = -1d;
                    LogUtils.Log("ToFloat error. jd = " + (string)jd);
                }
                return value;
            }
            else if (jd.IsInt)
                return (int)jd;
            else//float
                return (double)jd;
        }

        /// <summary>
        /// Nodes that are not strings are cast straight to int by LitJson.
        /// </summary>
        public static int ToInt(JsonData jd)
        {
            if (jd == null)
                return -1;
            if (jd.IsString)
            {
                int value = -1;
                if (!int.TryParse((string)jd, out value))
                {
                    value = -1;
                    LogUtils.Log("ToInt error. jd = " + (string)jd);
                }
                return value;
            }
            else
                return (int)jd;
        }

        public static bool ToBool(JsonData jd)
        {
            if (jd == null)
                return false;
            // Only the integer 1 counts as true, while 0, 2 or -1 are false; a numeric string such
            // as "1" is not taken as an int here.
            if (jd.IsInt)
                return ToInt(jd) == 1 ? true : false;
            else if (jd.IsBoolean)
                return (bool)jd;
            else
            {
                LogUtils.Log("ToBool error. jd = " + (string)jd);
                return false;
            }
        }

        public static byte[] ToBytes(JsonData jd)
        {
            if (jd.IsString)
            {
                string str = (string)jd;
                // Encoding.Default depends on the platform, so the same string can give different
                // bytes on different runtimes; nodes that are not strings give null.
                return System.Text.Encoding.Default.GetBytes(str);
            }
            return null;
        }
    }
}
