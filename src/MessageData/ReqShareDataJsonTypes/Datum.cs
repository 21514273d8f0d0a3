namespace MessageData.ReqShareDataJsonTypes
{
    /// <summary>
    /// Share result with two point balances.
    /// </summary>
    public class Datum {
        /// <summary>
        ///  true 成功 false 失败
        /// </summary>
        public bool result;
        /// <summary>
        /// 求助科币
        /// </summary>
        public int JiFen2;
        /// <summary>
        /// 科币
        /// </summary>
        public int JiFen;
    }
}
