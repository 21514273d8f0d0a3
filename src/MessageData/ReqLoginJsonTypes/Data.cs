/*
 * Holds the result and isnew flags, a token, the UserInfo and the MyKeCheng course list.
 */
using System.Collections.Generic;


namespace MessageData.ReqLoginJsonTypes
{
    /// <summary>
    /// 正常获取班级课程信息
    /// </summary>
    public class Data
    {
        public bool result;
        public bool isnew;
        public string token;
        public UserInfo UserInfo;
        public List<CourseData> MyKeCheng;
    }
}
