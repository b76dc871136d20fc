/*
 * Runs HTTP requests described by NetClient on a persistent Unity object and delivers typed
 * results through the client's callbacks. NetClient.Get or Post sets the verb and calls
 * StartRequest. StartRequest merges the shared public parameters into the request's own
 * dictionary, fires the before-request hook and starts a coroutine. The coroutine builds a GET
 * query or POST form and waits for the response, then calls the failure callback or the success
 * callback with the body parsed by JsonUtility, followed by the after-response hook. Public
 * parameters live in one dictionary on the singleton component and are set through
 * InitPublicParams or AppendPublicParams.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Networking;

public class HttpCore : MonoBehaviour
{
    private static string NET_NAME = "NetComponent";
    private static HttpCore mInstance;
    private static GameObject mNetworkObj;
    /// <summary>
    /// Timeout in seconds, applied to every request this component sends.
    /// </summary>
    private static int mTimeOut = 12;

    public static HttpCore getInstance()
    {
        // Looks up the host object by name before creating one; only an object created here is
        // marked DontDestroyOnLoad, and a found object is used as it is.
        if( mNetworkObj == null )
        {
            mNetworkObj = GameObject.Find( NET_NAME );
            if( mNetworkObj == null )
            {
                mNetworkObj = new GameObject( NET_NAME );
                DontDestroyOnLoad( mNetworkObj );
            }
        }

        //获得该游戏物体上所挂载的脚本
        if( mInstance == null )
        {
            // Reuses a component already on the object, so a second HttpCore with its own empty
            // public parameter set is not added.
            mInstance = mNetworkObj.GetComponent<HttpCore>();
            if( mInstance == null )
            {
                mInstance = mNetworkObj.AddComponent<HttpCore>();
            }
        }

        return mInstance;
    }

    public void StartRequest<T>( NetClient<T> builder )
    {
        // Requests without a client or URL are dropped silently: no hooks or callbacks run.
        if( builder == null || string.IsNullOrEmpty( builder.GetUrl() ) )
        {
            return;
        }

        // When the client carries a dictionary, that same object is used, so the public parameters
        // added below also end up in the caller's dictionary; a client built without Params gets a
        // fresh one.
        var param = builder.GetParams() != null ? builder.GetParams() : new Dictionary<string, string>();


        if( builder.HasPublicParams() ) // 是否拼接公共参数
        {
            AppendPublicParams( param );
        }


        // The before hook runs synchronously here, before the coroutine starts building the
        // request.
        builder.OnBeforeRequest()?.Invoke();


        StartCoroutine(
            RequestEnumerator(
                builder,
                builder.GetUrl(),
                builder.GetMethod(),
                param,
                builder.OnSuccess(),
                builder.OnFailure()
            ) );

    }



    /// <summary>
    /// Coroutine that sends one request and reports the outcome by calling onFail or onSuccess,
    /// then the after-response hook, and finally disposes the request.
    /// </summary>
    private static IEnumerator RequestEnumerator<T>( NetClient<T> builder,
                                                  string url,
                                                  HttpMethod method,
                                                  Dictionary<string, string> param,
                                                  Action<T> onSuccess,
                                                  Action<long, string> onFail )
    {
        UnityWebRequest request;
        switch( method )
        {
            case HttpMethod.GET:
                //创建GET请求
                var getUrl = CreateGetData( url, param );
                request = UnityWebRequest.Get( getUrl );
                Log.IFormat( "Request Get Url : {0}", getUrl );
                break;
            case HttpMethod.POST:
                //创建POST请求
                var sb = new StringBuilder();
                foreach( var keyValuePair in param )
                {
                    sb.Append( keyValuePair.Key ).Append( "=" ).Append( keyValuePair.Value ).Append( "&" );
                }
                request = UnityWebRequest.Post( url, CreatePostData( param ) );
                Log.IFormat( "Request Post Url : {0}, Params : {1}", url, sb.ToString().TrimEnd( '&' ) );
                break;
            default:
                // Any other verb throws inside the coroutine before a request exists, so no
                // callback or after hook runs.
                throw new ArgumentOutOfRangeException( nameof( method ), method, "http method not support" );
        }

        request.timeout = mTimeOut;
        yield return request.SendWebRequest();

        // HTTP error statuses and transport failures are handled alike and reach onFail with the
        // response code and error text.
        if( request.isHttpError || request.isNetworkError )
        {
            onFail?.Invoke( request.responseCode, request.error );

            builder.OnAfterResponse()?.Invoke();

            Log.EFormat( "Request Error Msg : {0}, Code : {1}", Regex.Unescape( request.error ), request.responseCode );
        }
        else if( request.isDone )
        {
            var result = request.downloadHandler.text;
            // An empty body counts as a failure with the HttpError code, not as a success with a
            // default object.
            if( string.IsNullOrEmpty( result ) )
            {
                onFail?.Invoke( HttpError.RESPONSE_NULL_CODE, HttpError.RESPONSE_NULL_MSG );
                builder.OnAfterResponse()?.Invoke();
                // Disposed here because yield break skips the Dispose at the end of the method.
                request.Dispose();
                yield break;
            }

            // T must be a type that JsonUtility can fill; the body is parsed before the success
            // callback sees it.
            onSuccess?.Invoke( JsonUtility.FromJson<T>( result ) );

            builder.OnAfterResponse()?.Invoke();

            Log.IFormat( "Request Result : {0}", Regex.Unescape( result ) );

        }
        request.Dispose();


    }


    /// <summary>
    /// 初始化默认参数
    /// scheme投放Url带过来、login聚合登录返回{token,open_id,nick,cid,package_name}（可缓存）
    /// </summary>
    /// <param name="pubParams"></param>
    public void InitPublicParams( Dictionary<string, string> pubParams )
    {
        // Merges into the existing set: new keys are added, existing ones are overwritten and keys
        // not mentioned are kept. Null or empty input changes nothing.
        if( pubParams == null || pubParams.Count <= 0 )
        {
            return;
        }

        foreach( var keyValuePair in pubParams )
        {
            if( !mPublicParams.ContainsKey( keyValuePair.Key ) )
            {
                mPublicParams.Add( keyValuePair.Key, keyValuePair.Value );
            }
            else
            {
                mPublicParams[keyValuePair.Key] = keyValuePair.Value;
            }
        }
    }

    /// <summary>
    /// 添加公共参数
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public HttpCore AppendPublicParams( string key, string value )
    {
        // Overwrites an existing key instead of throwing the way Dictionary.Add would.
        if( mPublicParams.ContainsKey( key ) )
        {
            mPublicParams[key] = value;
        }
        else
        {
            mPublicParams.Add( key, value );
        }

        // Returns the static singleton rather than this, so chained calls go to the shared
        // instance.
        return mInstance;
    }

    /// <summary>
    ///拼接公共参数
    /// </summary>
    /// <param name="_params"></param>
    private void AppendPublicParams( Dictionary<string, string> _params )
    {
        if( mPublicParams == null || mPublicParams.Count <= 0 )
        {
            return;
        }

        foreach( var keyValuePair in mPublicParams )
        {
            // Request parameters win on a key clash: with request uid=5 and public uid=7, the
            // request keeps 5.
            if( !_params.ContainsKey( keyValuePair.Key ) )
            {
                _params.Add( keyValuePair.Key, keyValuePair.Value );
            }
        }
    }

    /// <summary>
    /// 拼接GET请求参数
    /// </summary>
    /// <param name="url"></param>
    /// <param name="form"></param>
    /// <returns></returns>
    private static string CreateGetData( string url, Dictionary<string, string> form )
    {
        // Builds key=value& pairs in dictionary order. Keys are appended unescaped and values are
        // escaped, and a null value drops the whole pair.
        string query = "";
        if( form != null && form.Count > 0 )
        {
            foreach( string key in form.Keys )
            {
                if( form[key] != null )
                {
                    query += key + "=";
                    query += Uri.EscapeDataString( form[key] ) + "&";
                }

            }
        }
        // Uses ? for a bare URL and & when the URL already has a query. With no parameters the
        // separator still stays, so "api/list" becomes "api/list?".
        if( url.IndexOf( "?" ) == -1 )
        {
            url += "?";
        }
        else
        {
            url += "&";
        }
        url += query.TrimEnd( '&' );
        return url;
    }

    /// <summary>
    /// 拼接POST请求参数
    /// </summary>
    /// <param name="formData"></param>
    /// <returns></returns>
    private static WWWForm CreatePostData( Dictionary<string, string> formData )
    {
        var wwwForm = new WWWForm();
        if( formData != null && formData.Count > 0 )
        {
            foreach( string key in formData.Keys )
            {
                // Null values are skipped so that AddField only receives real strings; empty
                // strings are still sent.
                if( formData[key] != null )
                {
                    wwwForm.AddField( key, formData[key] );
                }

            }
        }
        return wwwForm;
    }

    /// <summary>
    /// HTTP public params
    /// </summary>
    private readonly Dictionary<string, string> mPublicParams = new Dictionary<string, string>();
}

/// <summary>
/// Http 请求构造类
/// </summary>
/// <typeparam name="T"></typeparam>
public class NetClient<T>
{
    private readonly string mUrl;
    private readonly Dictionary<string, string> mParams;
    /// <summary>
    /// Not set by the constructor. Get or Post writes it just before StartRequest reads it, so the
    /// verb depends on which of the two was called.
    /// </summary>
    private HttpMethod mMethod;
    private readonly Action<T> mSuccess;
    //请求回调
    private readonly Action mBeforeRequest;
    //返回回调
    private readonly Action mAfterResponse;
    private readonly Action<long, string> mFailure;
    private readonly bool hasPublicParams;

    // 构造方法
    public NetClient( ClientBuilder builder )
    {
        // Copies the builder's fields, so later builder calls do not affect this client, but the
        // params dictionary is shared by reference.
        mUrl = builder.mUrl;
        mParams = builder.mParams;
        mSuccess = builder.mSuccess;
        mFailure = builder.mFailure;
        mBeforeRequest = builder.mBeforeRequest;
        mAfterResponse = builder.mAfterResponse;
        hasPublicParams = builder.hasPublicParams;
    }

    /// <summary>
    /// 构建Client
    /// </summary>
    /// <returns></returns>
    public static ClientBuilder Builder()
    {
        return new ClientBuilder();
    }

    /// <summary>
    /// Each call to Get or Post starts a new request, so one client can be sent more than once and
    /// keeps the last verb used.
    /// </summary>
    public void Get()
    {
        mMethod = HttpMethod.GET;
        HttpCore.getInstance().StartRequest(this);
    }

    public void Post()
    {
        mMethod = HttpMethod.POST;
        HttpCore.getInstance().StartRequest(this);
    }


    public string GetUrl()
    {
        return this.mUrl;
    }

    public Dictionary<string, string> GetParams()
    {
        return this.mParams;
    }

    public HttpMethod GetMethod()
    {
        return this.mMethod;
    }

    public Action OnBeforeRequest()
    {
        return this.mBeforeRequest;
    }

    public Action OnAfterResponse()
    {
        return this.mAfterResponse;
    }

    public Action<T> OnSuccess()
    {
        return this.mSuccess;
    }

    public Action<long, string> OnFailure()
    {
        return this.mFailure;
    }

    public bool HasPublicParams()
    {
        return this.hasPublicParams;
    }


    /// <summary>
    /// Fluent builder. hasPublicParams defaults to true, so requests get the shared parameters
    /// unless WithPublicParams(false) is called.
    /// </summary>
    public class ClientBuilder
    {
        internal string mUrl;
        internal bool hasPublicParams = true; // 是否初始化公共参数
        internal Dictionary<string, string> mParams;
        internal Action mBeforeRequest;
        internal Action mAfterResponse;
        internal Action<T> mSuccess;
        internal Action<long, string> mFailure;

        /// <summary>
        /// 请求Url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public ClientBuilder Url( string url )
        {
            mUrl = url;
            // A URL that does not begin with http is treated as a path on the API host, so
            // "user/info" becomes the host string followed by "user/info".
            if( !mUrl.StartsWith( "http" ) )
            {
                mUrl = GlobalConst.GetApiHost() + mUrl;
            }
            return this;
        }

        /// <summary>
        /// 是否初始化公共参数
        /// </summary>
        /// <param name="hasPublicParams"></param>
        /// <returns></returns>
        public ClientBuilder WithPublicParams( bool hasPublicParams )
        {
            this.hasPublicParams = hasPublicParams;
            return this;
        }

        /// <summary>
        /// 参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ClientBuilder Params( Dictionary<string, string> param )
        {
            // Stores the caller's dictionary itself, not a copy, so HttpCore later adds public
            // parameters into it.
            mParams = param;
            return this;
        }

        /// <summary>
        /// 请求方回调
        /// </summary>
        /// <param name="beforeRequest"></param>
        /// <returns></returns>
        public ClientBuilder OnBeforeReq( Action beforeRequest )
        {
            mBeforeRequest = beforeRequest;
            return this;
        }

        /// <summary>
        /// 返回方回调
        /// </summary>
        /// <param name="afterResponse"></param>
        /// <returns></returns>
        public ClientBuilder OnAfterResp( Action afterResponse )
        {
            mAfterResponse = afterResponse;
            return this;
        }


        /// <summary>
        /// 请求成功回调
        /// </summary>
        /// <param name="success"></param>
        /// <returns></returns>
        public ClientBuilder OnSuccess( Action<T> success )
        {
            mSuccess = success;
            return this;
        }

        /// <summary>
        /// 请求失败回调
        /// </summary>
        /// <param name="failure"></param>
        /// <returns></returns>
        public ClientBuilder OnFailure( Action<long, string> failure )
        {
            mFailure = failure;
            return this;
        }

        /// <summary>
        ///  构建  请求对象
        /// </summary>
        /// <returns></returns>
        public NetClient<T> Build()
        {
            return new NetClient<T>( this );
        }


    }
}
