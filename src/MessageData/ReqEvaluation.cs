/*
 * Holds a server reply with status, msg, the haoshi string and a ReqEvaluationJsonTypes.Data
 * payload.
 */
namespace MessageData
{
	public class ReqEvaluation
	{
		public string haoshi;
		public string status;
		public string msg;
		public ReqEvaluationJsonTypes.Data data;
	}
}
