using SolreLor;

namespace ReadBook
{
    /// <summary>
    /// Settings of the device, not of a user. Current() is the copy PrefsManager holds; one is made
    /// when nothing was loaded.
    /// </summary>
    public class SystemPrefs : IPrefs
    {
        /// <summary>
        /// Id of the signed-in student; empty or "0" when nobody is signed in.
        /// </summary>
        public string lastUserId = string.Empty;
        public bool eyeshield;
        public int currentVideoType;
        public string Sintegral;

        public static SystemPrefs Current()
        {
            SystemPrefs prefs = TSingleton<PrefsManager>.Singleton.GetObject<SystemPrefs>();
            if (prefs == null)
            {
                prefs = new SystemPrefs();
                TSingleton<PrefsManager>.Singleton.SetObject(prefs);
            }
            return prefs;
        }

        public void Save()
        {
            TSingleton<PrefsManager>.Singleton.SaveObject(this);
        }
    }
}
