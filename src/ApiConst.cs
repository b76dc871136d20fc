/*
 * Request paths and URLs used by NetClient calls. The color entries start with a slash and carry
 * no host, while the two attribution entries are complete URLs.
 */
using UnityEngine;

public static class ApiConst
{
    // Common
    public static string LOGIN = "/color/color/login";

    public static string GET_BANNER_LIST = "/color/color/getBannerList";
    // 获取素材接口
    public static string GET_PIC_DATALIST = "/color/color/getPicDataList";
     // 进度保存
    public static string GET_SAVE_PROGRESS_URL = "/color/color/saveColorProgress";
     // 进度获取
    public static string GET_PROGRESS_URL = "/color/color/getPicHistory";

    public static string GET_USERdATA_LIST_URL = "/color/color/getUserDataList";

    //获取归因cid
    public static string GET_APP_CID = "https://api.example/sa/adm/api/attribution/getAppCid";

    //提交归因cid
    public static string SUBMIT_TASK = "https://api.example/sa/adm/api/attribution/submitTask";
    
}
