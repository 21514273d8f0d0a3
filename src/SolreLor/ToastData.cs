/*
 * Carries one message's text and an optional extra payload. InitWith fills the text from a
 * TEXT_TYPE id through TextConfig, and when that yields nothing it substitutes a message listing
 * the key and values, which subclasses also reuse.
 */
using System.Text;

namespace SolreLor
{
    public class ToastData
    {
        public object m_extraData;

        /// <summary>
        /// A value of -1 marks data built from raw text rather than from a config id.
        /// </summary>
        public int m_iId = -1;

        public string m_sText = string.Empty;

        public ToastData() { }

        public ToastData(string text) { Init(text); }

        private void Init(string text) { m_sText = text; }

        public virtual void InitWith(int id, params object[] values)
        {
            m_iId = id;
            string text = TextConfig.FormatString((TEXT_TYPE)id, values);
            if (string.IsNullOrEmpty(text))
            {
                // Falls back to the id and values so the missing entry can be identified.
                text = ErrorMsg(id.ToString(), values);
            }
            Init(text);
        }

        protected string ErrorMsg(string key, params object[] values)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(StringUtils.LinkText("key = ", key, ","));
            if (values.Length != 0)
            {
                int i = 0;
                foreach (object value in values)
                {
                    stringBuilder.Append(StringUtils.LinkText("values[", (i++).ToString(), "] = ", value.ToString(), ","));
                }
            }
            return stringBuilder.ToString();
        }
    }
    
}
