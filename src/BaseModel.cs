/*
 * Generic serializable response envelope holding a status code, a message and a typed payload.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseModel<T>
{
    public int code;//状态码
    public string msg;//Tips
    public T data;

    /// <summary>
    /// 接口请求是否成功
    /// </summary>
    public bool IsSuccess()
    {
        // Only code 200 counts as success; every other code fails.
        return code == 200;
    }

    public bool IsEmptyData()
    {
        return data == null;
    }
}
