/*
 * Base for JSON packets: subclasses override Parse to read themselves and OnFormat to write their
 * fields, and Format wraps OnFormat in object start and end so the output is one JSON object.
 */
using LitJson;
using UnityEngine;
using System.Xml.Serialization;

namespace SolreLor
{
    public abstract class MPackage
    {
        /// <summary>
        /// 写入一个Json包的创建方法
        /// </summary>
        public virtual void Parse(string text)
        {
        }

        /// <summary>
        /// 读取一个Json包的创建方法
        /// </summary>
        public virtual void Parse(JsonData jd)
        {
        }


        public string Format()
        {
            JsonWriter writer = new JsonWriter();
            Format(writer);
            return writer.ToString();
        }

        public void Format(JsonWriter writer)
        {
            writer.WriteObjectStart();
            OnFormat(writer);
            writer.WriteObjectEnd();
        }

        protected virtual void OnFormat(JsonWriter writer)
        {
        }
    }
}
