/*
 * Models banner data: a guanggao list of ads with all fields as strings, and a
 * CourseAdvertisingDetails list looked up by int Id. GetCourseAdvertisingDetails takes that id as
 * an int. A caller holding Guanggao.Id, which is a string, needs an int before calling it.
 */
using System.Collections.Generic;


namespace MessageData.ReqMainBannerJsonTypes
{
    public class Guanggao
    {
        public string Id;
        public string ImageURL;
        public string Title;
        public string Position;
        public string Note1;
        public string Note2;
        public string Note3;
        public string Category;
        /// <summary>
        /// 优惠券的活动张数
        /// </summary>
        public string HuoDongNum;
        /// <summary>
        /// 优惠券活动类别
        /// </summary>
        public string NumCategory;
        /// <summary>
        /// 优惠券原作价
        /// </summary>
        public string SourcePrice;
        /// <summary>
        /// NowPrice, like every price field in Guanggao, is a string and must be parsed before any
        /// arithmetic.
        /// </summary>
        public string NowPrice;
        public string CourseName;
        public string CourseNote;
        /// <summary>
        /// 广告是否可用。已过期是：1，未过期是：0
        /// </summary>
        public string IsYouJi;
        public string IOSPrice;
        /// <summary>
        /// 苹果内购的ID
        /// </summary>
        public string IOSGoodsId;
        public string ItemTitle;
        /// <summary>
        /// 间距值10预留值
        /// </summary>
        public string IdSpace;
        /// <summary>
        /// 已卖数量。
        /// </summary>
        public string Sold;
        /// <summary>
        /// 数量上限，不填为不显示。
        /// </summary>
        public string MaxNum;
        /// <summary>
        /// 3类型顶部背景颜色
        /// </summary>
        public string UpBGcolor;
        /// <summary>
        /// 3类型底部背景颜色
        /// </summary>
        public string DownBGColor;
        /// <summary>
        /// 广告类型，-1表示无，0.表示课程拍卖，1.课程广告（联播）2.全部课程铺满，3.会员卡广告，4，限时优惠，5，图书特价，6课时特价，7，分享，8，分享无文本，9test
        /// </summary>
        public string GuangGaoType;
        /// <summary>
        /// 链接方式，如果等于3则用AppUrl（app类型），如果等于4则用WebUrl（web类型）
        /// </summary>
        public string UrlType;
        public string AppUrl;
        public string AppId;
        public string BannerImg;
        public string ShiTingUrl;
        /// <summary>
        /// 销售方式,1-优惠券,2-优惠套餐,3-固定广告
        /// </summary>
        public string SalesWay;
    }

    public class Data
    {
        public List<Guanggao> guanggao;
        public List<CourseAdvertisingDetails> CourseAdvertisingDetails;

        /// <summary>
        /// Returns the first entry whose Id equals ggid. It returns null when the list is null or
        /// nothing matches, as List.Find does for reference types.
        /// </summary>
        public CourseAdvertisingDetails GetCourseAdvertisingDetails(int ggid){
            if(CourseAdvertisingDetails == null){
                return null;
            }
            return CourseAdvertisingDetails.Find(item=>item.Id == ggid);
        }
    }

    /// <summary>
    /// Has the same shape as ReqCourseAdvertisingDetailsJsonTypes.Data but is declared here with
    /// its own CourseList type, so the two are not interchangeable.
    /// </summary>
    public class CourseAdvertisingDetails
    {
        /// <summary>
        /// 总消费金额
        /// </summary>
        public string Total;
        public int Id;
        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImageURL;
        public List<CourseList> CourseList;

        //原价
        public string SourceTotal;
        /// <summary>
        /// SalesWay is an int here, while Guanggao.SalesWay is a string.
        /// </summary>
        public int SalesWay;
    }

    /// <summary>
    /// Separate from ReqCourseAdvertisingDetailsJsonTypes.CourseList, even though the fields are
    /// identical.
    /// </summary>
    public class CourseList
    {
        public int Id;
        /// <summary>
        /// 课程名称
        /// </summary>
        public string CourseName;
        /// <summary>
        /// 购买课程价格
        /// </summary>
        public string Price;
    }
}
