/*
 * Uploads a string as a file to Qiniu's putb64 endpoint, using UnityWebRequest coroutines run
 * through a single component that getInstance keeps on a persistent host object. UploadFile builds
 * an object key from device and user data in GameDataMgr and puts it in the URL. It then passes
 * through Post and the instance Request to a static coroutine. The coroutine encodes the body,
 * adds the current upload token as headers, sends the request and hands the response text to the
 * callback.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class QiniuTool : MonoBehaviour
{


    private static QiniuTool mInstance;
    private static GameObject mHttpHelperObj;
    private static string HttpHelperName = "HttpHelper"; //HTTP辅助管理器名称

    /// <summary>
    /// 外部访问http接口
    /// </summary>
    public static QiniuTool getInstance()
    {
        // Reuses the cached host, else finds one by name, else creates it; only a newly created
        // host is marked DontDestroyOnLoad. The component is fetched or added once and then
        // cached.
        if (mHttpHelperObj == null)
        {
            mHttpHelperObj = GameObject.Find(HttpHelperName);
            if (mHttpHelperObj == null)
            {
                mHttpHelperObj = new GameObject(HttpHelperName);
                DontDestroyOnLoad(mHttpHelperObj);
            }
        }
        if (mInstance == null)
        {
            mInstance = mHttpHelperObj.GetComponent<QiniuTool>();
            if (mInstance == null)
            {
                mInstance = mHttpHelperObj.AddComponent<QiniuTool>();
            }
        }
        return mInstance;
    }

    /// <summary>
    /// Adds an imageView2 query for a 320 by 320 image, joined with '&amp;' if a query exists, else
    /// '?': 'a.png' becomes 'a.png?imageView2/1/w/320/h/320'.
    /// </summary>
    public string ImagePath(string path)
    {
        if (path.Contains("?"))
        {
            path = path + "&imageView2/1/w/320/h/320";
        }
        else
        {
            path = path + "?imageView2/1/w/320/h/320";
        }
        return path;
    }
    public string AccessKey = ""; //官网生成的AK
    public string SecretKey = ""; //官网生成的SK

    public void UploadFile(string type, string data, string originUid, string pid, Action<object> callback)
    {

        string strDir = "https://upload-z2.qiniup.com/putb64/-1/key/";
        string name = FormatName(strDir, type, originUid, pid);
        // A null form still reaches the POST branch, because CreatePostData returns an empty
        // WWWForm rather than null.
        Post(name, null, callback, data);
    }

    public string FormatName(string strDir, string type, string originUid, string pid)
    {

        string path = GetPath(type, originUid, pid);

        // Encodes the path and swaps '/' for '_' and '+' for '-' so the key fits in one URL
        // segment.
        path = Base64Helper.Base64Encode(path);
        path = path.Replace("/", "_").Replace("+", "-");

        string name = strDir + path;

        return name;
    }

    /// <summary>
    /// If GetUserInfo returns null, the uuid segment is empty.
    /// </summary>
    public string GetPath(string type,string pid)
    {
        string platform = GameDataMgr.getInstance().GetDeviceInfo().userAgent.platform;
        string devOrTest = GameDataMgr.getInstance().GetDeviceInfo().userAgent.isOnlineServer ? "release" : "debug";

        string uuid = GameDataMgr.getInstance().GetUserInfo()?.uuid;

        string path = "tt3d/userdata/" + devOrTest + "/" + platform + "/" + uuid + "/" + type + "/" + pid + ".json";

        return path;
    }

    public string GetPath(string type,string originUid, string pid)
    {
        string platform = GameDataMgr.getInstance().GetDeviceInfo().userAgent.platform;
        string devOrTest = GameDataMgr.getInstance().GetDeviceInfo().userAgent.isOnlineServer ? "release" : "debug";

        // An originUid longer than one character selects that user's folder; null, empty or
        // one-character values fall back to the current user.
        string uuid = originUid != null && originUid.Length > 1 ? originUid : GameDataMgr.getInstance().GetUserInfo()?.uuid;

        // Online, type 'save' and pid '7' give
        // 'tt3d/userdata/release/<platform>/<uuid>/save/7.json'.
        string path = "tt3d/userdata/" + devOrTest + "/" + platform + "/" + uuid + "/" + type + "/" + pid + ".json";

        return path;
    }

    public void Post(string url, Dictionary<string, string> form, Action<object> callback, string body)
    {

        this.Request(this, url, HttpHelper.MethodType.POST, form, callback, "TEXT", body);

    }




    public void Request(MonoBehaviour mono, string url, HttpHelper.MethodType method, Dictionary<string, string> form, Action<object> callback, string responseType,string body)
    {

        if (method == HttpHelper.MethodType.GET)
        { //GET方法
            //拼接数据
            url = CreateGetData(url, form);
            mono.StartCoroutine(Request(url, null, callback, responseType, body));
        }
        else if (method == HttpHelper.MethodType.POST)
        { //POST方法
            WWWForm wForm = CreatePostData(form);
            mono.StartCoroutine(Request(url, wForm, callback, responseType, body));
        }
        else
        {
            Debug.LogError("err...");
            // Any other method gets an immediate null callback and sends no request.
            callback.Invoke(null);
        }
    }
    /// <summary>
    /// Chooses GET or POST from whether form is null. A POST sends only the encoded body, never the
    /// form's fields.
    /// </summary>
    private static IEnumerator Request(string url, WWWForm form, Action<object> callback, string dateType, string body)
    {
        UnityWebRequest request;
        if (form == null)
        { //GET方法
            request = UnityWebRequest.Get(url);
        }
        else
        { //POST方法
            body = Base64Helper.Base64Encode(body);
            body = body.Replace('+', '-').Replace('/', '_');

            // The token is read at send time. The text before its first ':' becomes the
            // User-Agent, and a token with no ':' is sent whole.
            var token = GameDataMgr.getInstance().GetQiniuToken().token;
            string ak = token.Split(':')[0];
            
            request = UnityWebRequest.Post(url, body);
            request.method = "POST";
            request.SetRequestHeader("Content-Type", "application/octet-stream");
            request.SetRequestHeader("Authorization", "UpToken " + token);
            request.SetRequestHeader("User-Agent", ak);
        }

      

        yield return request.SendWebRequest();
        // Errors are only logged; once the request is done, the callback still receives whatever
        // text came back.
        if (request.isHttpError || request.isNetworkError)
        { //请求出错
            Debug.LogError(request.error);
        }
        if (request.isDone)
        { //请求完成
            if (callback != null)
            	callback(request.downloadHandler.text);
        }
        request.Dispose();
    }
    //拼接GET方法的url
    private static string CreateGetData(string url, Dictionary<string, string> form)
    {
        //拼接数据
        string str = "";
        if (form != null && form.Count > 0)
        {
            foreach (KeyValuePair<string, string> pair in form)
            {
                str += pair.Key + "=";
                str += pair.Value.ToString() + "&";
            }
        }
        // The separator is always appended: 'a' with {x:1} becomes 'a?x=1', and 'a?b=2' with no
        // fields becomes 'a?b=2&'.
        if (url.IndexOf("?") == -1)
        {
            url += "?";
        }
        else
        {
            url += "&";
        }
        url += str.TrimEnd('&');
        return url;
    }
    //POST方法数据
    private static WWWForm CreatePostData(Dictionary<string, string> formData)
    {
        // Always returns a form, which is empty when formData is null or empty.
        WWWForm form = new WWWForm();
        if (formData != null && formData.Count > 0)
        {
            foreach (KeyValuePair<string, string> pair in formData)
            {
                form.AddField(pair.Key, pair.Value.ToString());
            }
        }
        return form;
    }

}
