/// <summary>
/// http请求错误信息
/// </summary>
public class HttpError
{
    public static string RESPONSE_NULL_MSG = "response is null";
    /// <summary>
    /// Failure code passed to onFail when a response body is empty.
    /// </summary>
    public static long RESPONSE_NULL_CODE = 900001;
}
