using System;
using UnityEngine;

namespace ReadBook
{
    public class LessonSelectParam
    {
        /// <summary>
        /// 回调
        /// </summary>
        public Action<string> CallBack;
        /// <summary>
        /// 高光时刻
        /// </summary>
        public int GGID;
        /// <summary>
        /// 支付参数
        /// </summary>
        public PayParam payParam;
    }
}
