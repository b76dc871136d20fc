using System;
using System.Text;

/// <summary>
/// Base64 of UTF-8 text.
/// </summary>
public class Base64Helper
{
    /// <summary>
    /// For the upload key (the storage path) and the upload body.
    /// </summary>
    public static string Base64Encode(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }
}
