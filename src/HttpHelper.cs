/// <summary>
/// HTTP request helpers' shared definitions.
/// </summary>
public class HttpHelper
{
    public enum MethodType
    {
        GET,
        POST
    }
}
