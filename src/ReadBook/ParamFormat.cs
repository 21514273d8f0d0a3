/*
 * Collects key/value pairs of mixed primitive types and writes them as one flat JSON object
 * through a LitJson JsonWriter. Callers fill the dictionary with AddParam, then call FormatParams
 * once the writer is positioned where the object belongs. Each value's runtime type picks the
 * matching writer overload.
 */
using LitJson;
using System.Collections.Generic;

namespace ReadBook
{
    public class ParamFormat
    {
        /// <summary>
        /// Keys are unique: Dictionary.Add throws ArgumentException when a key is added twice, so a
        /// second AddParam with an existing key fails instead of overwriting the first value.
        /// </summary>
        protected Dictionary<string, object> mParam;

        public ParamFormat()
        {
            mParam = new Dictionary<string, object>();
        }

        public bool IsEmpty => mParam == null || mParam.Count == 0;

        public void AddParam(string key, int value)
        {
            mParam.Add(key, value);
        }

        public void AddParam(string key, float value)
        {
            mParam.Add(key, value);
        }

        public void AddParam(string key, long value)
        {
            mParam.Add(key, value);
        }

        public void AddParam(string key, string value)
        {
            mParam.Add(key, value);
        }

        public void FormatParams(JsonWriter writer)
        {
            // When the set is empty nothing is written, not even an empty object, so a caller that
            // needs {} in the output must write it itself.
            if (!IsEmpty)
            {
                writer.WriteObjectStart();
                {
                    foreach (KeyValuePair<string, object> pair in mParam)
                    {
                        writer.WritePropertyName(pair.Key);
                        if (pair.Value is int)
                        {
                            writer.Write((int)pair.Value);
                        }
                        else if (pair.Value is float)
                        {
                            writer.Write((float)pair.Value);
                        }
                        else if (pair.Value is long)
                        {
                            writer.Write((long)pair.Value);
                        }
                        else if (pair.Value is double)
                        {
                            writer.Write((double)pair.Value);
                        }
                        else if (pair.Value is ulong)
                        {
                            writer.Write((ulong)pair.Value);
                        }
                        else if (pair.Value is bool)
                        {
                            writer.Write((bool)pair.Value);
                        }
                        else
                        {
                            writer.Write(pair.Value.ToString());
                        }
                    }
                }
                writer.WriteObjectEnd();
            }
        }
    }
}
