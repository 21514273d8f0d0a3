using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace SolreLor
{
    /// <summary>
    /// JsonMapper.ParseCustom, which the message layer uses to read the envelope of a reply
    /// before it maps the whole reply to its type.
    /// </summary>
    public static class JsonMapperExtensions
    {
        extension(JsonMapper)
        {
            /// <summary>
            /// Fills each key of fill with the text of the top-level field of that name; fields
            /// that are objects, arrays, null or missing leave the key's value as it was.
            /// </summary>
            public static void ParseCustom(string json, Dictionary<string, string> fill)
            {
                JsonReader reader = new JsonReader(json);
                int depth = 0;
                string key = null;
                while (reader.Read())
                {
                    switch (reader.Token)
                    {
                        case JsonToken.ObjectStart:
                        case JsonToken.ArrayStart:
                            depth++;
                            key = null;
                            break;
                        case JsonToken.ObjectEnd:
                        case JsonToken.ArrayEnd:
                            depth--;
                            break;
                        case JsonToken.PropertyName:
                            key = depth == 1 ? (string)reader.Value : null;
                            break;
                        default:
                            if (key != null && reader.Value != null && fill.ContainsKey(key))
                            {
                                fill[key] = Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
                            }
                            key = null;
                            break;
                    }
                }
            }
        }
    }
}
