/*
 * Models an evaluation paper: the Paper, its QuestionList with each question's Option list, and
 * the StudentScore and StudentAnswer results, nearly all as strings. Option and QuestionList also
 * carry extra non-string fields. Data holds AnSwerSelect, a dictionary of AnswerItemSelect keyed
 * by string.
 */
using System.Collections.Generic;


namespace MessageData.ReqEvaluationJsonTypes
{
    public class StudentScore
    {
        public string Tag;
        public string Score;
    }

    public class StudentAnswer
    {
        public string QuestionId;
        public string AnswerList;
        public string IsCorrect;
    }

    public class Paper
    {
        public string Id;
        public string Name;
        public string Introduce;
        public string ShowPage;
        public string Duration;
    }

    public class Option
    {
        public string Id;
        public string QuestionsId;
        public string Content;
        public string ZiYuanUrl;
        public string VideoId;
        public string ShowType;
        public string SortType;
        public string Sort;
        public string Group;
        public string IsPause;
        public string IsRight;
        public string AddWid;
        public string AddTime;

        /// <summary>
        /// IsSelect and selectIndex are the only non-string fields of Option; they start as false
        /// and 0.
        /// </summary>
        public bool IsSelect;

        public int selectIndex;
    }

    public class QuestionList
    {
        public string Id;
        public string Title;
        public string ActionType;
        public string ShowType;
        public string Estimate;
        public string Score;
        public string Sort;
        public string Tag;
        public string Timing;
        public string Category;
        public List<Option> Option;

        public int GeneralizationScore;
        public int InferScore;
        public int FeelScore;
        public int AppreciateScore;
        /// <summary>
        /// Starts as false; isMultiple and seleceID default to 0 and null.
        /// </summary>
        public bool IsSend = false;
        public int isMultiple;
        public string seleceID;
    }

    public class Data
    {
        /// <summary>
        /// 是否提交成功
        /// </summary>
        public int IsSend;
        public List<StudentScore> StudentScore;
        public List<StudentAnswer> StudentAnswer;
        public List<QuestionList> QuestionList;
        public Paper Paper;

        /// <summary>
        /// Created empty with every Data object, so entries can be added at once without a null
        /// check.
        /// </summary>
        public Dictionary<string, AnswerItemSelect> AnSwerSelect = new Dictionary<string, AnswerItemSelect>();
    }
}
