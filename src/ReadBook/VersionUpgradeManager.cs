namespace ReadBook
{
    /// <summary>
    /// Tells of a newer app version than the installed one. No source of versions (app store or
    /// server call) is part of this app, so none is ever known.
    /// </summary>
    public class VersionUpgradeManager
    {
        private static VersionUpgradeManager mInstance;

        public static VersionUpgradeManager Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new VersionUpgradeManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// The newer version on offer, or null when there is none.
        /// </summary>
        public UpdateData GetUpdate(bool force)
        {
            return null;
        }
    }
}
