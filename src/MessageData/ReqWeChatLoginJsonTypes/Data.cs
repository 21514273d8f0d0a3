/*
 * Has the same fields as ReqWeChatBindJsonTypes.Data but is a separate type, so neither can stand
 * in for the other.
 */
using System.Collections.Generic;


namespace MessageData.ReqWeChatLoginJsonTypes
{
    public class Data
    {
        public UserInfo UserInfo;
        public bool isnew;
        public bool isneedmobile;
        public string token;
        public bool result;
        public List<CourseData> MyKeCheng;
    }
}
