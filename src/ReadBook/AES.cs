/*
 * Encrypts and decrypts strings with Rijndael, using the framework defaults of a 128-bit block,
 * CBC mode and PKCS7 padding, and carries the ciphertext as Base64. The one-argument overloads
 * forward to the two-argument ones with the class-wide key string. Those overloads normalise the
 * key the same way before taking its UTF-8 bytes: they cut it with EncryptTools.GetSubString and
 * right-pad it with spaces to 32 characters. Both use the shared Keys array as the IV, so Decode
 * reverses Encode only when both get the same key string. Encode_AI takes its key and IV exactly
 * as given.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;

namespace ReadBook
{
public class AES
{
    /// <summary>
    /// 默认密钥向量
    /// </summary>
    private static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    static string globalEncryptKey = "YOUR_ENCRYPT_KEY";

    /// <summary>
    /// AES加密算法，使用默认密钥
    /// </summary>
    /// <param name="encryptString">明文字符串</param>
    /// <returns>字符串</returns>
    public static string Encode(string encryptString)
    {
        return Encode(encryptString, globalEncryptKey);
    }

    /// <summary>
    /// AES加密算法
    /// </summary>
    /// <param name="encryptString">明文字符串</param>
    /// <param name="encryptKey">密钥</param>
    /// <returns>字符串</returns>
    public static string Encode(string encryptString, string encryptKey)
    {
        // Cuts the key to at most 32 units, then pads it, so "abc" becomes "abc" plus 29 spaces.
        // The key's UTF-8 bytes must come to 16, 24 or 32. An ASCII key always gives 32;
        // multi-byte characters give more bytes, and the Key setter then throws.
        encryptKey = EncryptTools.GetSubString(encryptKey, 32, "");
        encryptKey = encryptKey.PadRight(32, ' ');

        //分组加密算法
        SymmetricAlgorithm des = new RijndaelManaged();
        //设置密钥及密钥向量
        des.Key = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 32));
        des.IV = Keys;  //增加偏移量
        ICryptoTransform cryptoTransform = des.CreateEncryptor();
        byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
        // TransformFinalBlock pads the input to a whole number of 16-byte blocks: 5 UTF-8 bytes
        // become one 16-byte block, which is a 24-character Base64 string.
        return Convert.ToBase64String(cryptoTransform.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length));
    }

    /// <summary>  
    /// AES解密/RijndaelManaged  
    /// RijndaelManaged 类是RijndaelManaged算法的C#实现。它允许128、192或256位密钥长度。  
    /// </summary>
    /// <param name="decryptString">待解密的字符串</param>
    /// <returns>解密成功返回解密后的字符串，失败返空</returns>
    public static string Decode(string decryptString)
    {
        return Decode(decryptString, globalEncryptKey);
    }

    /// <summary>  
    /// AES解密/RijndaelManaged  
    /// RijndaelManaged 类是RijndaelManaged算法的C#实现。它允许128、192或256位密钥长度。  
    /// </summary>
    /// <param name="decryptString">待解密的字符串</param>
    /// <param name="decryptKey">解密密钥,要求为32位</param>
    /// <returns>解密成功返回解密后的字符串，失败返空</returns>
    public static string Decode(string decryptString, string decryptKey)
    {
        // Only an exact empty string returns early. A null input reaches FromBase64String, which
        // throws, and the catch below turns that into "".
        if (decryptString == string.Empty)
        {
            return string.Empty;
        }
        // Any failure here gives "": bad Base64, a wrong key, bad padding or a key of invalid byte
        // length. Callers cannot tell a failure apart from an empty plaintext.
        try
        {
            decryptKey = EncryptTools.GetSubString(decryptKey, 32, "");
            decryptKey = decryptKey.PadRight(32, ' ');

            // Unlike Encode, the algorithm object here is disposed by the using block.
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
            {
                rijndaelManaged.Key = Encoding.UTF8.GetBytes(decryptKey);
                rijndaelManaged.IV = Keys;  //增加偏移量
                ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                byte[] resultArray = cryptoTransform.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);
                return Encoding.UTF8.GetString(resultArray);
            }
        }
        catch
        {
            return "";
        }
    }


    /// <summary>
    /// AES加密算法
    /// </summary>
    /// <param name="encryptString">明文字符串</param>
    /// <param name="encryptKey">密钥</param>
    /// <param name="encryptIV">密钥向量</param>
    /// <returns>字符串</returns>
    public static string Encode_AI(string encryptString, string encryptKey, string encryptIV)
    {
        //分组加密算法
        SymmetricAlgorithm des = new RijndaelManaged();
        //设置密钥及密钥向量
        des.Key = Encoding.UTF8.GetBytes(encryptKey);
        // The key and IV are used raw, with no cutting or padding. encryptKey must encode to 16,
        // 24 or 32 UTF-8 bytes and encryptIV to exactly 16, or the setter throws.
        des.IV = Encoding.UTF8.GetBytes(encryptIV);  //增加偏移量

        ICryptoTransform cryptoTransform = des.CreateEncryptor();
        byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
        return Convert.ToBase64String(cryptoTransform.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length));
    }
}
}
