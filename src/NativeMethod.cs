/*
 * Describes one call to the native side and serializes it to the JSON string that
 * NativeInterfaceImpl sends.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Text;
using System.Web;

public class NativeMethod
{

    //callMethod 调用方法名
    public string callMethod;
    //callParams 调用方法时传递参数
    public string callParams;
    //callbackMethod 回调方法名
    public string callbackMethod;

    /// <summary>
    /// Without a callback name, the field is set to "", which the JSON carries as an empty string.
    /// </summary>
    public NativeMethod( string callMethod, string callParams )
    {
        this.callMethod = callMethod;
        this.callParams = callParams;
        this.callbackMethod = "";
    }

    public NativeMethod( string callMethod, string callParams, string callbackMethod )
    {
        this.callMethod = callMethod;
        this.callParams = callParams;
        this.callbackMethod = callbackMethod;
    }

    public string toJsonString()
    {
        StringBuilder sb = new StringBuilder( "{" );
        // Only callParams is URL-encoded, so quotes or braces in it cannot break the JSON; for
        // {"a":1} it becomes %7b%22a%22%3a1%7d. The two names are inserted raw.
        sb.Append( "\"callMethod\":" ).Append( "\"" ).Append( callMethod ).Append( "\"," )
            .Append( "\"callParams\":" ).Append( "\"" ).Append( HttpUtility.UrlEncode( callParams ) ).Append( "\"," )
            .Append( "\"callbackMethod\":" ).Append( "\"" ).Append( callbackMethod ).Append( "\"" )
            .Append( "}" );
        Log.I( "NativeMethod -> callParams : " + callParams + " , json : " + sb );
        return sb.ToString();
    }


}
