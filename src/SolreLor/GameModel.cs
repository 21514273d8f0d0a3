namespace SolreLor
{
    /// <summary>
    /// How the app was built. Release looks up the native build's entry class; Native runs inside a
    /// native host app; Debug is a plain build with the Unity entry.
    /// </summary>
    public enum GameModel
    {
        Debug = 0,
        Release,
        Native,
    }
}
