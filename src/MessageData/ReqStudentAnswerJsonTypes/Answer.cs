namespace MessageData.ReqStudentAnswerJsonTypes
{
    /// <summary>
    /// One submitted answer. AnswerList can hold several option ids for a multi-choice question.
    /// </summary>
    public class Answer
    {
        public int QuestionId;
        /// <summary>
        /// 答案的ID（选择题对应原Option的Id集合可多选）或输出字符串
        /// </summary>
        public string AnswerList;
        /// <summary>
        /// 是否正确,1正确 0不正确
        /// </summary>
        public int IsCorrect;
    }

}
