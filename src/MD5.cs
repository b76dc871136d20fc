/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as lowercase hex text.
 */
using System.Text;
using UnityEngine;

public class MD5
{
    /// <summary>
    /// A null argument makes Encoding.GetBytes throw before any hashing happens.
    /// </summary>
    public static string Md5String(string strToEncrypt)
    {
        //参数
        byte[] data = System.Text.Encoding.UTF8.GetBytes(strToEncrypt);
        //MD5
        using var md5 = System.Security.Cryptography.MD5.Create();
        byte[] hashData = md5.ComputeHash(data);
        string hashStr = "";
        for (int i = 0; i < hashData.Length; ++i)
        {
            // Each byte gives two lowercase hex digits, e.g. 10 converts to "a" and is padded to
            // "0a".
            hashStr += System.Convert.ToString(hashData[i], 16).PadLeft(2, '0');
        }

        return hashStr.PadLeft(32, '0');
    }
}
