namespace Utility
{
    public static class Utils
    {
        /// <summary>
        /// The parts of a comma-separated list, e.g. an answer list "A,C".
        /// </summary>
        public static string[] TruncateComma(string str)
        {
            return str.Split(',');
        }
    }
}
