/*
 * Posts a single event parameter to the SUBMIT_TASK endpoint, but only when ConstValue reports a
 * native platform; elsewhere nothing is sent.
 */
using System.Collections.Generic;

/// <summary>
/// 服务端接口帮助类
/// </summary>
public class NetHelper
{
    //提交渠道行为信息
    public static void submitTask(string _event)
    {
        if (ConstValue.IsNativePlatform())
        {
            Dictionary<string, string> content = new Dictionary<string, string>();
            content.Add("event", _event);

            NetClient<object>.Builder().Url(ApiConst.SUBMIT_TASK)
                .Params(content)
                .Build().Post();
        }
    }
}
