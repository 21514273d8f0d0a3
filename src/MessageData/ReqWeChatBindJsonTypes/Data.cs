/*
 * Holds UserInfo, isnew, isneedmobile, token, result and MyKeCheng, the same fields as the WeChat
 * login data.
 */
using System.Collections.Generic;


namespace MessageData.ReqWeChatBindJsonTypes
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
