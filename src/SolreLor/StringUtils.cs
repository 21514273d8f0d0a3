using System.Text;

namespace SolreLor
{
    /// <summary>
    /// String helpers: joining, formatting and parsing. StringToInt and StringToBool also work as
    /// extension methods on string.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Joins the parts in order; a null part adds nothing.
        /// </summary>
        public static string LinkText(params string[] texts)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < texts.Length; i++)
            {
                builder.Append(texts[i]);
            }
            return builder.ToString();
        }

        public static string AddText(string text1, string text2)
        {
            return string.Concat(text1, text2);
        }

        /// <summary>
        /// string.Format that returns the format unchanged when there are no arguments or the
        /// format does not fit them.
        /// </summary>
        public static string FormatString(string format, params object[] args)
        {
            if (string.IsNullOrEmpty(format) || args == null || args.Length == 0)
            {
                return format;
            }
            try
            {
                return string.Format(format, args);
            }
            catch (System.FormatException e)
            {
                LogUtils.LogError(e.Message + " format: " + format);
                return format;
            }
        }

        /// <summary>
        /// Texts from the config files write line breaks as the two characters "\n"; they become
        /// real line breaks here.
        /// </summary>
        public static string TransformString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return text.Replace("\\n", "\n");
        }

        /// <summary>
        /// The number in the text, or 0 when it is not a whole number.
        /// </summary>
        public static int StringToInt(this string text)
        {
            int value;
            if (int.TryParse(text, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// "true"/"false" in any case, or a number where anything but 0 is true.
        /// </summary>
        public static bool StringToBool(this string text)
        {
            bool value;
            if (bool.TryParse(text, out value))
            {
                return value;
            }
            return StringToInt(text) != 0;
        }
    }
}
