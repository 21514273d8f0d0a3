/*
 * Plain data holders with public fields and no behaviour: a student's profile with sign-in data
 * and homework, posts shown on the home page, the full course catalogue and the student's own
 * courses. Numbers such as score, rank and image sizes are mostly held as strings, so callers must
 * parse them before doing arithmetic.
 */
using System.Collections.Generic;

public class DefsData {

    //user

    public string StudentID;

    public string StudentName;

    public string StudentSex;

    public string StudentRegisterTime;

    public string StudentScore;

    public string StudentVipLevel;

    public string StudentPhone;

    public string StudentHeadImg;

    public string StudentGrade;

    public string StudentMyRank;

    public string StudentToken;

    public string StudentVipValidUntil;

    public string StudentSchool;

    public string StudentMyRate;

    //拉新编码

    public string LaXinBianMa;

    /// <summary>
    /// Created along with the object, so readers can use it without a null check; being a public
    /// field, it can still be replaced or set to null.
    /// </summary>
    public QianDaoData qiandao = new QianDaoData ();

    public List <MyHomeWorkData> homeworkList = new List<MyHomeWorkData> ();
}


/// <summary>
/// 首页分享数据
/// </summary>
public class HomeShowData {

    //data
    public string TouXiangImg;
    public string StuName;
    public string NeiRongTwo;
    public string ImageHeight;
    public string Content;
    public string ImageWidth;
    public string AddTime;
    public string Category;
    public string NeiRongOne;
    public int Id;
    public int StuId;
    public int DanZan;
}


/// <summary>
/// 所有课程的数据列表
/// </summary>
public class AllCoursesData {

    public int ID;
    public int Kind;
    public string KeChengName;
    public string WebUrl;
    public string FengMianImg;
    public string ShiPin;
    public string ShiPinImg;
    public string JieShao;
    public string Audition;
	/// <summary>
	/// Starts as an empty list rather than null, so a course with no plans iterates zero times
	/// instead of throwing.
	/// </summary>
	public List<BookPlan> bookplanList = new List<BookPlan>();
}


/// <summary>
/// 我的课程的数据列表
/// </summary>
public class MyCourseData {

    public int ID;
    public int Kind;//课程类型：1 五周计划   、   2录播课
    public float Progress; //书的进度
    public string Grade; //进行中的最大年级（电子书）
    public string KeChengName;
    public string WebUrl;
    public string FengMianImg;
    public string ShiPin;
    public string ShiPinImg;
    public string NoYes;
    public string BeginTime;
    public string JieShao;
	public List<BookPlan> bookplanList = new List<BookPlan> ();
}
