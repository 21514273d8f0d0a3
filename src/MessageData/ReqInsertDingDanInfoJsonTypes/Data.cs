/*
 * Holds the tradeno and dingdanid values, both kept as strings.
 */
namespace MessageData.ReqInsertDingDanInfoJsonTypes
{
    public class Data
    {
        public string tradeno;
        public string dingdanid;
    }
}
