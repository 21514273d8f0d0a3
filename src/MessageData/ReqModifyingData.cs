/*
 * Holds a server reply whose payload is a list of ReqModifyingDataJsonTypes.Datum entries, plus
 * status and msg.
 */
using System.Collections.Generic;


namespace MessageData
{
	using System.Collections.Generic;

	public class ReqModifyingData
	{
		public List<ReqModifyingDataJsonTypes.Datum> data;
		public string msg;
		public string status;
	}
}
