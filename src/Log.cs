/*
 * Wraps Unity's Debug logging at error, warning and info levels, each with a plain and a format
 * variant. Every method returns at once when IS_DEBUG is false; otherwise it puts TAG in front of
 * the message or format string and hands it to the matching Debug call.
 */
using UnityEngine;

public class Log
{
    /// <summary>
    /// Public and static, so any code can switch all six methods off or on at runtime.
    /// </summary>
    public static bool IS_DEBUG = true;    //是否显示日志

    /// <summary>
    /// In the Format variants TAG becomes part of the format string itself, so any braces in it
    /// would be read as placeholders.
    /// </summary>
    public static string TAG = "【Unity Log】"; //日志标识


    /// <summary>
    /// 输出错误日志
    /// </summary>
    public static void E(string msg)
    {
        if (!IS_DEBUG)
        {
            return;
        }
        Debug.LogError(TAG + msg);
    }


    /// <summary>
    /// 输出警告日志
    /// </summary>
    public static void W(string msg)
    {
        if (!IS_DEBUG)
        {
            return;
        }
        Debug.LogWarning(TAG + msg);
    }


    /// <summary>
    /// 输出信息日志
    /// </summary>
    public static void I(string msg)
    {
        if (!IS_DEBUG)
        {
            return;
        }
        Debug.Log(TAG + msg);
    }


    /// <summary>
    /// 格式化输出错误日志
    /// </summary>
    public static void EFormat(string format, params object[] args)
    {
        if (!IS_DEBUG)
        {
            return;
        }
        // args are passed through unchanged; only the format string gets the prefix.
        Debug.LogErrorFormat(TAG + format, args);
    }


    /// <summary>
    /// 格式化输出警告日志
    /// </summary>
    public static void WFormat(string format, params object[] args)
    {
        if (!IS_DEBUG)
        {
            return;
        }
        Debug.LogWarningFormat(TAG + format, args);
    }


    /// <summary>
    /// 格式化输出信息日志
    /// </summary>
    public static void IFormat(string format, params object[] args)
    {
        if (!IS_DEBUG)
        {
            return;
        }
        Debug.LogFormat(TAG + format, args);
    }
}
