/*
 * Signs outgoing HTTP requests. Sig takes the query string for GET, or the entity body for any
 * other method, and appends the fixed key bytes. It hashes the result with MD5 and writes each of
 * the 16 digest bytes as two characters from a 16-entry table, giving a 32-character "sig" header.
 * It must run once the query or body is final, because later changes would not be covered by the
 * header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolreLor;

namespace BestHTTP
{
    public class SigManager
    {
        /// <summary>
        /// Used in place of the usual hex digits: the index is a 4-bit value from 0 to 15.
        /// </summary>
        private static char[] ConfuseHexCode = new char[] { 'Y', 'Z', 'C', '7', 'J', 'K', 'P', 'Q', 'D', 'G', '4', '6', '8', 'A', '5', '1' };
        private static string appandkeyStr = "YOUR_SIGN_KEY";

        private static byte[] appandkey = Encoding.Default.GetBytes(appandkeyStr);

        public static void Sig(HTTPRequest request)
        {
            string sig = "";
            if (request.MethodType.Equals(HTTPMethods.Get))
            {
                string url = request.Uri.Query;
                if (url.StartsWith("?"))
                {
                    // The leading "?" is stripped, so for "?a=1&b=2" only "a=1&b=2" is hashed.
                    url = url.Substring(1);
                }
                sig = SigManager.Encode(url);
            }
            else
            {
                sig = SigManager.Encode(request.GetEntityBody());
            }
            //获取请求序列方式
            //获取url?之后的请求参数
            LogUtils.Log(request.MethodType.ToString() + "," + sig);

            request.AddHeader("sig", sig);
        }

        public static string Encode(string content)
        {
            LogUtils.Log(content);
            return Encode(Encoding.Default.GetBytes(content));
        }
        public static string Encode(byte[] content)
        {
            if (content == null)
            {
                // Null content yields an empty signature without hashing.
                return "";
            }
            byte[] appandArray = new byte[content.Length + appandkey.Length];
            content.CopyTo(appandArray, 0);
            appandkey.CopyTo(appandArray, content.Length);
            StringBuilder sb = new StringBuilder();
            byte[] retVal = System.Security.Cryptography.MD5.Create().ComputeHash(appandArray);
            for (int i = 0; i < retVal.Length; i++)
            {
                // High nibble first, then low nibble: for byte 163, 163/16 = 10 and 163%16 = 3, so
                // table entries 10 and then 3 are appended.
                sb.Append(ConfuseHexCode[retVal[i] / 16]);
                sb.Append(ConfuseHexCode[retVal[i] % 16]);
            }
            return sb.ToString();
        }
    }
}
