using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SolreLor
{
    public static class Tools
    {
        /// <summary>
        /// A new random 64-bit id, taken from a fresh Guid.
        /// </summary>
        public static ulong GetGuidUI64()
        {
            return BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0);
        }

        /// <summary>
        /// The platform the app runs on, as Unity names it (e.g. "Android", "IPhonePlayer").
        /// </summary>
        public static string GetPlatformDefines()
        {
            return Application.platform.ToString();
        }

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lowercase hex digits.
        /// </summary>
        public static string GetStringMd5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    builder.Append(hash[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }

        public static float GetTimeScale()
        {
            return Time.timeScale;
        }
    }
}
