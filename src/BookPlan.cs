/*
 * Plain data holders with public fields and no behavior, carrying nested records for a course
 * product and for the app's social, shop, sign-in and address screens. BookPlan is the root of the
 * deepest tree: it owns ShuMuJiHua lists, and each ShuMuJiHua owns a RenwuData, a Questions list
 * and a VideoPlayData holding a second Questions list. Comment threads repeat one three-level
 * shape in two places. Every List and nested-object field is created by its initializer, so a new
 * instance has empty collections rather than null ones, while strings and arrays start as null.
 */
using System.Collections.Generic;

/// <summary>
/// 课程产品
/// </summary>
public class BookPlan
{
    public string ID;
    public string Name;
    public string XueXiZiLiao;
    public string ZhouQi;
    public string ZiLiao;
    public string GoTime;
    public string EndTime;
    public string FengMianImg;
    public string ShiPinImg;
    public string JieShao;
    public string ShiPin;
    public string Gradge;
    public int PageWords;
    /// <summary>
    /// PageWords, PageNum, WordsNum and IsBegin are the only numeric fields on BookPlan; the times
    /// and other values stay as text and must be parsed before any arithmetic.
    /// </summary>
    public int PageNum;
    public int WordsNum;
    public int IsBegin;
    /// <summary>
    /// Each collection starts empty, so a new BookPlan can be looped over or added to without null
    /// checks; assigning null later would lose that guarantee.
    /// </summary>
    public List<ShuMuJiHua> jihusList = new List<ShuMuJiHua>();
    public List<MuLuData> muluList = new List<MuLuData>();
    public List<ZuoYeDianPing> zuoyeList = new List<ZuoYeDianPing>();
    public List<SListenAudio> BookSListenAudio = new List<SListenAudio>();
    public List<ReadPlan> BookReadPlan = new List<ReadPlan>();
    /// <summary>
    /// mineRank is a separate object from BookRankList, and nothing here links them, so the user's
    /// own entry may or may not also appear in the list.
    /// </summary>
    public RankData mineRank = new RankData();
    public List<RankData> BookRankList = new List<RankData>();

}
/// <summary>
/// 精听音频数据
/// </summary>
public class SListenAudio
{
    public string Name;
    public string ID;
    public string Url;
    public string BoFangNum;
    public string ShiChang;
    /// <summary>
    /// IsEnd, BoFangNum and ShiChang are strings, so any count or duration arithmetic needs parsing
    /// first.
    /// </summary>
    public string IsEnd;
}
/// <summary>
/// 绘本计划数据
/// </summary>
public class ReadPlan
{
    /// <summary>
    /// YeMaBegin and YeMaEnd are strings; compared as text, "10" orders before "9", so parse them
    /// before comparing.
    /// </summary>
    public string YeMaBegin;
    public string Name;
    public string ID;
    public string YeMaEnd;
}
/// <summary>
/// 书目计划的子计划
/// </summary>
public class ShuMuJiHua
{
    public string ZhouQi;//周期，一周，两周
    public string FengMianImg;//课程的封面图片
    public string ID;//课程id
    public string EndTime;//课程结束时间
    public string Name;//课程名字
    public string GoTime;//课程开始时间
    public string XueXiJiHua;//课程介绍
    /// <summary>
    /// IsLearn and IsLock hold text rather than bool, so a check must compare strings and mind
    /// case, while isReview below is a real bool.
    /// </summary>
    public string IsLearn;//True/False该课程是否已经学习
    /// <summary>
    /// This ShowType is a string with its own code set, whereas Questions.ShowType and
    /// Options.ShowType are ints with different codes, so a value from one must not be read as
    /// another.
    /// </summary>
    public string ShowType;// 0：测评  1-课程学习  2-阅读理解 3-绘本
    public string IsLock;  //True/False该课程是否已锁定
    public string AttendTime; //开始上课时间
    public string Time; //结束时间
    public string BookName; //书名
    public bool isReview; //是否是温习
    /// <summary>
    /// renwu, questionsList and video are built with the object, so they are never null on a new
    /// ShuMuJiHua; questions can sit in questionsList or in video.QuestionsList, and nothing here
    /// keeps the two in step.
    /// </summary>
    public RenwuData renwu = new RenwuData();
    public List<Questions> questionsList = new List<Questions>();
    public VideoPlayData video = new VideoPlayData();
    public string gaikuo_ScoreIndex;
    public string tuiduan_ScoreIndex;
    public string ganshou_ScoreIndex;
    public string jianshang_ScoreIndex;
}
/// <summary>
/// 评测题库
/// </summary>
public class Questions
{
    public string VideoImg;
    /// <summary>
    /// Estimate, ShowType and ActionType are plain ints; nothing restricts them to the listed
    /// codes, so readers must handle any other value.
    /// </summary>
    public int Estimate; //1 测试题  0 作业题
    public int ShowType; //1 单选  2多选  3判断
    public string VideoUrl;
    public string ImgUrl;
    public int ActionType;//1 词    2 句子
    public int Id;  //题目id
    public int Score;
    public string Title;
    public string Dimension;
    public string Timing;
    public List<Options> options = new List<Options>();   //单选题、多选题的选项
    /// <summary>
    /// answer is a list, so a question can carry several Answer entries; a new Questions starts
    /// with an empty one.
    /// </summary>
    public List<Answer> answer = new List<Answer>();      //题目的答案
}
/// <summary>
/// 选项
/// </summary>
public class Options
{
    public string VideoImg;
    public string VideoUrl;
    public string ImgUrl;
    public string Content;   //显示的字符串或者音频
    public int Id; //选项标号，数字
    public int ShowType;  // 1 文字     2 帅学图片   3 图片/视频   4  视频
    public string Group;  // 同一种交互如果只能选一个，只有分组不一样，都有交互动作
}
/// <summary>
/// 答案
/// </summary>
public class Answer
{
    public string Group;  // 换言换图  一组中选择了一个图片点击下一步
    public string YD_OptionsId;
}
/// <summary>
/// 任务包数据
/// </summary>
public class RenwuData
{
    public string BiaoTi;
    public string ZuoYeShuoMing;
    public string LeiXing;
    public string Id;
    public string ZouYeEndTime;
}
/// <summary>
/// 视频播放链接数据
/// </summary>
public class VideoPlayData
{
    public string KeChengName;
    public string KeChengLeiBie;
    public string ShiChang;//解题视频的时间
    public string ShiPinImg;//解题视频的封面图片
    public string Name;
    public string ShiPinUrl;//解题视频的地址
    public List<Questions> QuestionsList = new List<Questions>();  //题目
}
public class MuLuData
{
    public string ID;
    public string Content;
    public string MuLuName;
}
/// <summary>
/// 一个作业计划对应的已写评论
/// </summary>
public class ZuoYeDianPing
{

    public string PingLun;
    public string StuName;
    public string NeiRong1;
    public string KeShiId;
    public string DianPing;
    public string LeiBie;
    public string StudentID;
    public string WenZi;
    public string StudIcon; //image显示
    public string AddTime;
    public string Id;
    /// <summary>
    /// DanZan is a string, so a like count needs parsing before it can be incremented.
    /// </summary>
    public string DanZan;
    public string NeiRong2;
}

/// <summary>
/// 阅读伙伴
/// </summary>
public class ReadingPartner
{
    /// <summary>
    /// The explicit 0 equals the int default, so an unfilled partner reads as Id 0.
    /// </summary>
    public int Id = 0;//  stuId
    public string StuName;//学生姓名
    public string TouXiangImg;//风面图片
}
/// <summary>
/// 共读园地
/// </summary>
public class CommonDegreeGroup
{
    public int ID;//课程id
    public int RenShu;// 共读人数
    public int PingLunShu;// 评论内容
    public string GongDuName;//课程名
    public string FengMianImg;// 风面图片
    public string Time;// 开始时间
    public string ZuoZheName;// 作者姓名
    public string JieShao;// 介绍
    public string ShiPinImg;// 视频图片
    public string ShiPin;// 视频链接
    /// <summary>
    /// xiangfalist starts empty; each XiangFaData owns a pinglunList and each XiangFaPingLun its
    /// own PlList, making this thread three lists deep.
    /// </summary>
    public List<XiangFaData> xiangfalist = new List<XiangFaData>();
}


/// <summary>
/// 想法数据
/// </summary>
public class XiangFaData
{
    public string NeiRong;
    public string TouXiangImg;
    public string YiDanZan;
    public string Zan;
    public string NeiRongId;
    public string PingLun;
    public string Time;
    public string XueShengName;
    public string StuID;
    public List<XiangFaPingLun> pinglunList = new List<XiangFaPingLun>();
}

public class XiangFaPingLun
{
    public string PlNeiRong;
    public string PlStuName;
    public string PlId;
    public string PlStuId;
    public string PlTima;
    public string PlStuIcon;
    public string PlZan;
    public List<PingLunHuiFu> PlList = new List<PingLunHuiFu>();
}

public class PingLunHuiFu
{

    public string HuiFuPingLun;// 回复的逻辑内容
    public string Zan;// 点赞数量
    public string PingName;// 评论者的名称
    public string HuiFuId;// 回复的ID
    public string Id;//  回复的评论的id
    public string LeiBie;
    public string HfTime;//是大约时间
    public string HuiFuName;// 回复的那个人的姓名
}
/// <summary>
/// 用户的想法想法
/// </summary>
public class MyIdeaThough
{
    public int Id;//记录的id
    /// <summary>
    /// PingLun is an int flag here but a string in XiangFaData, ZuoYeDianPing and MyHomeWorkData,
    /// so the same name needs different handling per class.
    /// </summary>
    public int PingLun;//	是否评论	0 无 1有 评论
    public int ShuId;//  书目的id
    public int Zan;//		点赞个数
    public string Time;//		记录时间
    public string XueShengName;//	学生姓名
    public string TouXiangImg;//	 	自己的头像路径
    public string Name;//	想法的作者
    public string NeiRong;//		记下的评论
    public string QiTaNeiRong;//记录其他人的东西是什么
    public string ZuoZheName;//	作者的姓名
    public string YiZan;//		点赞的和没有点赞的
    public string FengMianImg;//		书目的信息
    /// <summary>
    /// xiangfa is created with the record, so it is non-null on a new instance whether or not it is
    /// ever filled.
    /// </summary>
    public XiangFaData xiangfa = new XiangFaData();
}

/// <summary>
/// 兑换商品
/// </summary>
public class MyMerchandise
{
    public string ImgSrc;// 商品图片
    public string Name;// 测试名称
    public string Description;// 商品描述
    public int JiFen;// 所需兑换积分
    public int Id;// 商品唯一标识
    public int SurplusNumber;//剩余兑换数量
    /// <summary>
    /// Price is a float, which stores most decimal amounts, such as 0.1, only approximately, while
    /// JiFen is an exact int.
    /// </summary>
    public float Price;//商品价格
    public List<string> ImgList = new List<string>();//商品图片介绍文件列表
}

/// <summary>
/// 兑换地址
/// </summary>
public class MerchandiseAddress
{
    public int StudId; //学生id
    public string Id; //地址id
    public string QuId; //区id
    public string Qu; //区名字
    public string ShengId; //省id
    public string Sheng; //省名字
    public string ShiId; //市id
    public string Shi; //市名字
    public string ShuoJi; //联系手机
    public string DiZhi; //详细地址
    public string Name; //联系人
}

/// <summary>
/// 排行数据
/// </summary>
public class RankData
{
    public string name;
    public string paiming;
    public string id;
    public string jifen;
    public string touxiangPath;
}



/// <summary>
/// 修槽底部轮播广告
/// </summary>
public class XiuChangDingBuGuangGao
{
    /// <summary>
    /// Both arrays stay null until assigned; if they are read side by side by index, nothing here
    /// keeps their lengths equal, so check each length.
    /// </summary>
    public string[] ID;
    public string[] ImageURL;
}

/// <summary>
/// 课程锁选课数据
/// </summary>
public class KeChengKind
{
    public string ImageURL;
    public string ID;
    public string kindName;
}

/// <summary>
/// 签到数据
/// </summary>
public class QianDaoData
{
    public string QianDaoShu;//第几天
    public string JiFen;//获得积分
    public string YiYueShu;//一共签到了多少天
    public string StuId;//学生的id
    public string JinRiQanDao;//今日签到 标记
    public List<string> XiangQiangList = new List<string>();//泡泡互动内容
}
/// <summary>
/// 作业点评数据
/// </summary>
public class MyHomeWorkData
{
    public string PingLun;
    public string BookId;
    public string BookName;
    public string NeiRong2;
    public string NeiRong1;
    public string KeShiName;
    public string KeShiId;
    public string Rating;
    public string LeiBie;
    public string StudentID;
    public string WenZi;
    public string ZhouYeID;
    public string AddTime;
    public string DanZan;
    public string StuIcon;
    public string YiDanZan;
    /// <summary>
    /// hmplList starts empty, and each MyHomeWorkPingLun owns its own huifulist, giving the second
    /// three-level comment thread.
    /// </summary>
    public List<MyHomeWorkPingLun> hmplList = new List<MyHomeWorkPingLun>();
}
/// <summary>
/// 作业点评评论数据
/// </summary>
public class MyHomeWorkPingLun
{
    public bool teacher;
    public string WenZi;
    public string ReUserPosition;
    public string ReUserName;
    public string AddTime;
    public string ReUserId;
    public string DanZan;
    public string PingLunId;
    public string PingLun;
    public string YiDanZan;
    public List<MyHomeWorkPingLunHuiFu> huifulist = new List<MyHomeWorkPingLunHuiFu>();
}
/// <summary>
/// 作业点评评论回复数据
/// </summary>
public class MyHomeWorkPingLunHuiFu
{
    public string ReUserId;
    public string ReUserName;
    public string ReUserPosition;
    public string WenZi;
    public string PingLunId;
    public string AddTime;
    /// <summary>
    /// The fields ending in 2 form a second user id, name and position set beside the first set
    /// within one reply.
    /// </summary>
    public string ReUserId2;
    public string ReUserName2;
    public string ReUserPosition2;
}
/// <summary>
/// 地址数据
/// </summary>
public class AddressData
{
    public List<Address> shengList = new List<Address>();
    /// <summary>
    /// shengList is flat while shiList and quList are lists of lists; nothing here ties an outer
    /// index of shiList or quList to a position in shengList, so any pairing depends on the code
    /// that fills them.
    /// </summary>
    public List<List<Address> > shiList = new List<List<Address> >();
    public List<List<Address>> quList = new List<List<Address>>();
}
public class Address
{
    public string name;
    public string id;
}
/// <summary>
/// 添加课程广告
/// </summary>
public class AddCourseAdvertising
{
    public string CourseNote;
    public string Position;
    public string CourseName;
    public string ImageURL;
    public string SourcePrice;
    /// <summary>
    /// TuanGouObj starts empty, so a course with no TuanGouList entries has an empty list rather
    /// than null; prices here and in TuanGouList are strings.
    /// </summary>
    public List<TuanGouList> TuanGouObj = new List<TuanGouList>();
    public string Id;
    public string NowPrice;
    public string Teacher;
    public string Title;
    public string Note1;
    public string Note2;
    public string Note3;
    public string vipprice;
    public string VipDengJi;
    /// <summary>
    /// intIsJieShu is a string despite its prefix, so it must be compared with the text "1", not
    /// the number 1.
    /// </summary>
    public string intIsJieShu;//0为未结束，1为已结束
    public string IsYouJi;// 0为不包邮，1为包邮
}

public class TuanGouList
{
    public string PeopleNum;
    public string Price;
    public string TGId;
}
