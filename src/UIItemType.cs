/*
 * Supplies resource paths for small reusable UI items, each rebuilt on every read by passing
 * RPrefab.PrefabUIPath, a folder and a prefab name to CombinePath as separate segments.
 */
using SolreLor;
/// <summary>
/// UIItem类型路径
/// </summary>
public static class UIItemType
{
    //--------------------------------------------------------
    /// <summary>
    /// 红点的图
    /// </summary>
    public static string UI_RED_POINT_ITEM
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Common", "RedPoint"); }
    }

    /// <summary>
    /// bannerdots
    /// </summary>
    public static string BANNERDOTS_ITEM
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Main", "BannerDotsItem");}
    }
}
