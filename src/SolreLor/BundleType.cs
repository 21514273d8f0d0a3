namespace SolreLor
{
    /// <summary>
    /// Groups of asset bundles; Init is loaded at start-up.
    /// </summary>
    public enum BundleType
    {
        Init = 0,
    }
}
