namespace SolreLor
{
    /// <summary>
    /// A settings object that PrefsManager keeps in PlayerPrefs as JSON (its public fields).
    /// </summary>
    public interface IPrefs
    {
    }
}
