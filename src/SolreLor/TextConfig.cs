/*
 * Maps TEXT_TYPE values to strings from a TextContent table, falling back to the enum name when a
 * value has no entry, and offers two formatting helpers on top of that lookup.
 */
using VeltaTia;

namespace SolreLor
{
    public class TextConfig : TSingleton<TextConfig>
    {
        private TextContent mTextContent = new TextContent();

        public void Init()
        {

        }

        public static string GetString(TEXT_TYPE textInfo)
        {
            if (TextConfig.Singleton.mTextContent.TextContentDic.TryGetValue(textInfo, out string textinfo))
            {
                return textinfo;
            }
            return textInfo.ToString();
        }

        public static string GetString(TEXT_TYPE textInfo, params object[] param)
        {
            string format = GetString(textInfo);

            // param is null only when a caller passes null explicitly; the text is then returned
            // unformatted.
            if (param == null)
            {
                return format;
            }
            // This overload formats through StringUtils.FormatString. FormatString below uses
            // string.Format directly, which throws FormatException when the text references more
            // arguments than are given.
            return StringUtils.FormatString(format, param);
        }

        public static string FormatString(TEXT_TYPE textInfo, params object[] param)
        {
            string format = GetString(textInfo);

            if (param == null)
            {
                return format;
            }
            return string.Format(format, param);
        }
    }
}
