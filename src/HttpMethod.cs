/// <summary>
/// 网络请求方法
/// </summary>
public enum HttpMethod
{
    /// <summary>
    /// Only two verbs, unlike BestHTTP.HTTPMethods, which has six.
    /// </summary>
    GET,
    POST
}
