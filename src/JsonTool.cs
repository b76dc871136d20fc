using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public class JsonTool
{
    /// <summary>
    /// Off iOS the input comes back unchanged, even null. On iOS null becomes empty and each double
    /// quote or backslash gets a backslash, e.g. a"b becomes a\"b and a\b becomes a\\b.
    /// </summary>
    public static string StringToDiagonal(string param)
    {
        if (!ConstValue.isIOS)
        {
            return param;
        }

        if (param == null)
        {
            return "";
        }

        StringBuilder stringBuilder = new StringBuilder("");
        char[] paramsList = param.ToCharArray();
        foreach (char paramChar in paramsList)
        {

            if (paramChar == '\"' || paramChar == '\\')
            {//如果是引号或斜杠的话，前面加上斜杠
                stringBuilder.Append("\\");
            }
            stringBuilder.Append(paramChar);
        }
        return stringBuilder.ToString();
    }
}
