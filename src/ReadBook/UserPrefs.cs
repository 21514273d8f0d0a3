using SolreLor;

namespace ReadBook
{
    /// <summary>
    /// Settings and profile of one student, kept under the student's id. Current(id) is the copy
    /// PrefsManager holds for that id; one is made when nothing was loaded.
    /// </summary>
    public class UserPrefs : IPrefs
    {
        public string account;
        public string StuName;
        public string StudentIcon;
        public string Sex;
        public string SexGradGe;
        public string Phone;
        public string BirthDay;
        public string GetTime;
        public string XueXiaoMing;
        public string BanName;
        public string MaClassSender;
        public string BookSold;
        public string Encoding;
        public int BookNumber;
        public bool isnew;

        // Not a public field, so it is not stored with the settings.
        private string mUserId;

        public static UserPrefs Current(string userId)
        {
            UserPrefs prefs = TSingleton<PrefsManager>.Singleton.GetObject<UserPrefs>(userId);
            if (prefs == null)
            {
                prefs = new UserPrefs();
                TSingleton<PrefsManager>.Singleton.SetObject(prefs, userId);
            }
            prefs.mUserId = userId;
            return prefs;
        }

        public void Save()
        {
            TSingleton<PrefsManager>.Singleton.SaveObject(this, mUserId);
        }
    }
}
