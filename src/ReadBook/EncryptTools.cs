/*
 * Truncates a string to a length measured either in characters or in bytes, starting from an
 * index. If any character lies strictly between 0x0800 and 0x4E00, or between 0xAC00 and 0xD7A3,
 * it returns a plain character-based Substring and ignores the tail. Otherwise it cuts the
 * Encoding.Default bytes, taking one extra byte so a two-byte character is not split. The tail
 * string is appended only when text was actually cut off.
 */
using System;
using System.Text;

namespace ReadBook
{
public class EncryptTools
{
    /// <summary>
    /// 从指定的索引位置开始，按指定长度截取字符串中的子字符串
    /// </summary>
    /// <param name="p_SrcString">原字符串</param>
    /// <param name="p_Length">需截取的长度</param>
    /// <param name="p_TailString">替代后续超长字符的字符串</param>
    /// <returns></returns>
    public static string GetSubString(string p_SrcString, int p_Length, string p_TailString)
    {
        return GetSubString(p_SrcString, 0, p_Length, p_TailString);
    }

    /// <summary>
    /// 从指定的索引位置开始，按指定长度截取字符串中的子字符串
    /// </summary>
    /// <param name="p_SrcString">原字符串</param>
    /// <param name="p_StartIndex">起始位置</param>
    /// <param name="p_Length">需截取的长度</param>
    /// <param name="p_TailString">替代后续超长字符的字符串</param>
    /// <returns></returns>
    public static string GetSubString(string p_SrcString, int p_StartIndex, int p_Length, string p_TailString)
    {
        string myResult = p_SrcString;
        byte[] bComments = Encoding.UTF8.GetBytes(p_SrcString);
        // The first character found in the ranges below settles it: the whole call takes the
        // character-based path.
        foreach (char c in Encoding.UTF8.GetChars(bComments))
        {
            // 当前字符在区域码范围内（0x0800-0x4E00）（0xAC00~0xD7A3）
            if ((c > 0x0800 && c < 0x4E00) || (c > 0xAC00 && c < 0xD7A3))
            {
                // A start index at or past the end gives "" instead of throwing.
                if (p_StartIndex >= p_SrcString.Length)
                {
                    return "";
                }
                else
                {
                    // The length is clamped to what remains. For a 5-character string with start 1
                    // and length 10, this is Substring(1, 4).
                    return p_SrcString.Substring(p_StartIndex,
                                                   ((p_Length + p_StartIndex > p_SrcString.Length) ? (p_SrcString.Length - p_StartIndex) : p_Length));
                }
            }
        }
        // A negative length skips truncation, and the source comes back unchanged. So does a start
        // index at or past the byte count.
        if (p_Length >= 0)
        {
            byte[] bsSrcString = Encoding.Default.GetBytes(p_SrcString);
            // 当字符串长度大于起始位置   
            if (bsSrcString.Length > p_StartIndex)
            {
                int p_EndIndex = bsSrcString.Length;
                //当要截取的长度在字符传的有效长度范围内   
                if (bsSrcString.Length > (p_StartIndex + p_Length))
                {
                    p_EndIndex = p_Length + p_StartIndex;
                }
                else
                {
                    //当不在有效范围内时,只取到字符串的结尾   

                    p_Length = bsSrcString.Length - p_StartIndex;
                    // Nothing was cut off, so no tail is added.
                    p_TailString = "";
                }

                int nRealLength = p_Length;
                int[] anResultFlag = new int[p_Length];


                byte[] bsResult = null;
                int nFlag = 0;
                // nFlag marks bytes above 127 in a 1,2,1,2 cycle, tagging the first and second
                // bytes of each two-byte pair; any byte of 127 or below resets it to 0.
                for (int i = p_StartIndex; i < p_EndIndex; i++)
                {
                    if (bsSrcString[i] > 127)
                    {
                        nFlag++;

                        if (nFlag == 3)
                        {
                            nFlag = 1;
                        }
                    }
                    else
                    {
                        nFlag = 0;
                    }
                    //foucs on crash at e.g. '翻'
                    anResultFlag[i - p_StartIndex] = nFlag;
                }
                // If the last byte taken is tagged 1, the first half of a pair, and more bytes
                // follow, one byte is added. With bytes [0x41, 0xB0, 0xA1, …], start 0 and length
                // 2, the flags are [0,1], so 3 bytes are copied.
                if (p_Length > 0 && p_EndIndex < bsSrcString.Length && bsSrcString[p_EndIndex - 1] > 127 && anResultFlag[p_Length - 1] == 1)
                {
                    nRealLength = p_Length + 1;
                }

                bsResult = new byte[nRealLength];
                Array.Copy(bsSrcString, p_StartIndex, bsResult, 0, nRealLength);

                myResult = Encoding.Default.GetString(bsResult);
                myResult = myResult + p_TailString;
            }
        }
        return myResult;
    }
}
}
