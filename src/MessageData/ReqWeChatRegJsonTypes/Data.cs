/*
 * Holds only userinfo, which is lowercase here, unlike UserInfo in the other data types.
 */
namespace MessageData.ReqWeChatRegJsonTypes
{
    public class Data
    {
        public UserInfo userinfo;
    }
}
