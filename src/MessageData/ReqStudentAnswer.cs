/*
 * Plain holder whose field names match the top-level keys that ReqStudentAnswerMsg writes into its
 * JSON.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MessageData
{
    public class ReqStudentAnswer
    {
        public int bookplanid;
        public int stuid;
        public int sourcetype;
        public string score;
        public List<Answer> answer;
    }
}
