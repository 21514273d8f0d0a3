/*
 * Data lists IntegralMall goods and StudentJiFen. Each good has an ImgSrc plus an ImgList of
 * ImgUrl wrappers, and its Price, SurplusNumber and GoodsJiFen are strings.
 */
using System.Collections.Generic;


namespace MessageData.ReqShoppingMallJsonTypes
{
    public class ImgList
    {
        public string ImgUrl;
    }

    public class IntegralMall
    {
        public string Id;
        public string Name;
        public string Description;
        public string Price;
        public string SurplusNumber;
        public string GoodsJiFen;
        public string ImgSrc;
        public List<ImgList> ImgList;
    }

    public class Data
    {
        public List<IntegralMall> IntegralMall;
        public string StudentJiFen;
    }
}
