/*
 * Data pairs a tradeno and a dingdanid with a nested WeChatPayInfo. Every field in WeChatPayInfo
 * is kept as a string, timestamp and sign included.
 */
namespace MessageData.ReqAppWeChatPayJsonTypes
{
    public class WeChatPayInfo
    {
        public string appid;
        public string partnerid;
        public string prepayid;
        public string package;
        public string noncestr;
        public string timestamp;
        public string sign;
    }

    public class Data
    {
        public string tradeno;
        public string dingdanid;
        public WeChatPayInfo WeChatPayInfo;
    }
}
