using System;
using SolreLor;

namespace ReadBook
{
    /// <summary>
    /// 绑定手机号传参
    /// What the third-party login hands to UIBindWindow when the server asks for a phone.
    /// </summary>
    public class BindLoginParam
    {
        public Action CallBack;
        public LOGINTYPE LOGINTYPE;
        public string OpenId;
    }
}
