/*
 * Builds a websocket request as a JSON object with "uuid" and "action", plus "params" and "data"
 * when present, using LitJson, and hands itself to WebSocketManager to send. Params collect in a
 * ParamFormat through the AddParam overloads, and a single IWSData is attached with AddExtendData,
 * which replaces any earlier one. The uuid is filled from Native's UUID the first time the request
 * is formatted and kept for later calls.
 */
using SolreLor;
using LitJson;
using System.Text;

namespace ReadBook
{
    public class WSSender
    {
        /// <summary>
        /// Empty until the first FormatToJson call fills it.
        /// </summary>
        public string uuid { get { return mUuid; } }

        protected int mAction;
        public int action { get { return mAction; } set { mAction = value; } }
        protected string mUuid = "";

        public WSSender()
        {
            mParam = new ParamFormat();
        }

        public WSSender(int action)
        {
            mParam = new ParamFormat();
            mAction = action;
        }

        public void AddParam(string key, int value)
        {
            mParam.AddParam(key, value);
        }

        public void AddParam(string key, float value)
        {
            mParam.AddParam(key, value);
        }

        public void AddParam(string key, long value)
        {
            mParam.AddParam(key, value);
        }

        public void AddParam(string key, string value)
        {
            mParam.AddParam(key, value);
        }

        public void AddExtendData(IWSData data)
        {
            // Only one data object is kept; a second call replaces the first.
            mData = data;
        }

        protected ParamFormat mParam;
        protected IWSData mData;
        public string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter jw = new JsonWriter(sb);

            jw.WriteObjectStart();

            jw.WritePropertyName("uuid");
            // Filled lazily and then reused, so formatting the same sender twice writes the same
            // uuid.
            if (string.IsNullOrEmpty(mUuid))
            {
                mUuid = Native.Singleton.UUID;
            }
            jw.Write(mUuid);

            jw.WritePropertyName("action");
            jw.Write(mAction);

            // "params" is left out entirely when no parameter was added.
            if (!mParam.IsEmpty)
            {
                jw.WritePropertyName("params");
                mParam.FormatParams(jw);
            }

            if (mData != null)
            {
                jw.WritePropertyName("data");
                // The object braces are written here, so IWSData.Format only writes the property
                // pairs inside "data".
                jw.WriteObjectStart();
                mData.Format(jw);
                jw.WriteObjectEnd();
            }

            jw.WriteObjectEnd();
            // For example, action 3 with no params and no data gives {"uuid":…,"action":3}.
            return sb.ToString();

        }

        public void Send()
        {
            // Passes the sender itself, not a string, so WebSocketManager decides when to format
            // it.
            WebSocketManager.Singleton.Send(this);
        }
    }
}
