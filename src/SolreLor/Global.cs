namespace SolreLor
{
    public static class Global
    {
        /// <summary>
        /// True while the build is under App Store review; sent with every request as "inreview".
        /// </summary>
        public static bool IOSReview = false;
    }
}
