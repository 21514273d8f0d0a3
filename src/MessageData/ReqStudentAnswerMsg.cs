/*
 * Builds a POST request that submits a paper result as one JSON string. The constructor reads the
 * answers held by the GameData singleton's evaluation and copies each into an AnswerItem. It then
 * turns each item into a JsonData object and appends it to the caller's parallel key and value
 * lists. MessageConvertJson2 serializes the header fields together with every value keyed answer.
 * UseJson is true, and JsonParams, not Params, exposes the result under PaperResult.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;
using ReadBook;

namespace MessageData
{
    public class ReqStudentAnswerMsg : BaseMsgPak
    {
        private Dictionary<string, object> dic = new Dictionary<string, object>();

        public ReqStudentAnswerMsg(List<string> keyList, List<JsonData> valueList, int bookplanid, int stuid, int sourcetype, string score)
        {
            var root = new Root();
            root.bookplanid = bookplanid;
            root.stuid = stuid;
            root.sourcetype = sourcetype;
            root.score = score;
            root.answer = new List<AnswerItem>();
            // Reads shared state. If GetMyEvaluation, its data or AnSwerSelect is null, this line
            // throws; an empty selection simply yields no answers.
            foreach (var item in TSingleton<GameData>.Singleton.GetMyEvaluation.data.AnSwerSelect)
            {
                var answer = new AnswerItem();
                answer.AnswerList = item.Value.AnswerList;
                answer.IsCorrect = item.Value.IsCorrect;
                answer.QuestionId = item.Value.QuestionId;
                root.answer.Add(answer);
            }
            LogUtils.Log("root.answer.Count" + root.answer.Count);
            for (int i = 0; i < root.answer.Count; i++)
            {
                var answer = new JsonData();
                answer["QuestionId"] = root.answer[i].QuestionId;
                answer["AnswerList"] = root.answer[i].AnswerList;
                answer["IsCorrect"] = root.answer[i].IsCorrect;
                // Changes the caller's lists: keyList and valueList grow in step, with one answer
                // key per JsonData, and any entries they already held are kept and later
                // serialized too.
                keyList.Add("answer");
                valueList.Add(answer);
            }
            dic["PaperResult"] = MessageConvertJson2(keyList, valueList, root);
        }

        /// <summary>
        /// Pairs keyList[i] with valueList[i], so valueList must be at least as long as keyList.
        /// Example: with two answers and fresh lists, the output is an object with bookplanid,
        /// stuid, sourcetype, score and an answer array of two objects. With no answers, the answer
        /// key is absent rather than empty. Null lists throw when Count is read.
        /// </summary>
        string MessageConvertJson2(List<string> keyList, List<JsonData> valueList, Root rt)
        {
            JsonData jsonData = new JsonData();
            jsonData["bookplanid"] = rt.bookplanid;
            jsonData["stuid"] = rt.stuid;
            jsonData["sourcetype"] = rt.sourcetype;
            jsonData["score"] = rt.score;
            JsonData answer = new JsonData();
            for (int i = 0; i < keyList.Count; i++)
            {
                if (keyList[i] == "answer")
                {
                    answer.Add(valueList[i]);
                    // Assigning inside the loop reattaches the same array each time, so the key
                    // exists only after at least one match.
                    jsonData["answer"] = answer;
                }
            }
            var json = jsonData.ToJson();
            LogUtils.Log(json);
            return json;
        }

        public override bool IsSync
        {
            get
            {
                return true;
            }
        }

        public override bool IsParse
        {
            get
            {
                return true;
            }
        }

        public override bool UseJson
        {
            get
            {
                return true;
            }
        }

        public override HTTPMethods Methods
        {
            get
            {
                return HTTPMethods.Post;
            }
        }

        public override string MsgType
        {
            get
            {
                return "MessageData.ReqStudentAnswer";
            }
        }

        public override Dictionary<string, object> JsonParams
        {
            get
            {
                return dic;
            }
        }

        public override IMessageHandler MsgHandler
        {
            get
            {
                return null;
            }
        }

        public override string MsgInterfaceUrl
        {
            get
            {
                return "/api/jiekouV4/PostPaperStudentAnswer";
            }
        }
    }
}
