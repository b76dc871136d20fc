using System;
using System.Text;

/// <summary>
/// Base64 of UTF-8 text.
/// </summary>
public class Base64Helper
{
    /// <summary>
    /// For the upload key (the storage path).
    /// </summary>
    public static string Base64Encode(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// For the upload body: the same encoding as the key.
    /// </summary>
    public static string Base64Encode2(string text)
    {
        return Base64Encode(text);
    }
}
