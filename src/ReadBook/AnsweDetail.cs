using MessageData;
using System.Collections.Generic;

namespace ReadBook
{
    /// <summary>
    /// Holds one finished assessment and the four ability scores computed from it.
    /// </summary>
    public class AnsweDetail
    {
        /// <summary>
        /// 题目列表
        /// </summary>
        public List<ReqEvaluationJsonTypes.QuestionList> TiList;

        /// <summary>
        /// 做题用的时间
        /// </summary>
        public int time;
        /// <summary>
        /// 书籍名称
        /// </summary>
        public string BookName;
        /// <summary>
        /// 测评ID
        /// </summary>
        public string bookplanID;
        /// <summary>
        /// Course book ID for the assessment.
        /// </summary>
        public string courseBookID;

        /// <summary>
        /// 是否重新测评
        /// </summary>
        public bool IsReset;

        /// <summary>
        /// 迁移能力水平
        /// </summary>
        public int GeneralizationScore;

        /// <summary>
        /// 推断能力水平 
        /// </summary>
        public int InferScore;

        /// <summary>
        /// 感受能力水平
        /// </summary>
        public int FeelScore;

        /// <summary>
        /// 鉴赏能力
        /// </summary>
        public int AppreciateScore;
    }

    /// <summary>
    /// One answered question; AnswerList holds the chosen option values as text.
    /// </summary>
    public class AnswerItem
    {
        /// <summary>
        /// 题目id
        /// </summary>
        public int QuestionId { get; set; }
        /// <summary>
        /// 回答选的值 1 2 3 4 5
        /// </summary>
        public string AnswerList { get; set; }
        /// <summary>
        /// 回答的对的还是错的
        /// </summary>
        public int IsCorrect { get; set; }
    }

    /// <summary>
    /// Body for submitting assessment answers; property names are lower-case because they serialize
    /// as JSON keys.
    /// </summary>
    public class Root
    {

        /// <summary>
        /// 书籍ID
        /// </summary>
        public int bookplanid { get; set; }


        /// <summary>
        /// 学生ID
        /// </summary>
        public int stuid { get; set; }
        /// <summary>
        /// 课程类型 1 绘本伴读 2领域伴读
        /// </summary>
        public int sourcetype { get; set; }

        /// <summary>
        /// Score是课程的能力值，比例是1~0.1
        /// </summary>
        public string score { get; set; }
        /// <summary>
        /// One entry per answered question.
        /// </summary>
        public List<AnswerItem> answer { get; set; }

    }
}
