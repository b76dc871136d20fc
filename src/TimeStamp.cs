/*
 * Gives the current time as epoch seconds or milliseconds, or as a yyyyMMdd date.
 */
using System;

public class TimeStamp
{
    public static string GetTimeStamp()
    {
        // Measures from local time, unlike the UTC milliseconds version; Convert rounds rather
        // than truncates.
        TimeSpan cha = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return System.Convert.ToInt64(cha.TotalSeconds).ToString();
    }

    public static string GetTimeStampMilli()
    {
        return System.Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
    }

    public static string GetDate()
    {
        return DateTime.Now.ToString("yyyyMMdd");
    }
}
