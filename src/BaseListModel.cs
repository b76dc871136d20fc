/*
 * Serializable wrapper for a list payload; IsEmptyList treats a null list and an empty list alike.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Serialization;

[Serializable]
public class BaseListModel<T>
{
    /// <summary>
    /// Data serialized under the old name list still loads into listData.
    /// </summary>
    [FormerlySerializedAs("list")]
    public List<T> listData;

    /// <summary>
    /// 返回列表的数据是否为空
    /// </summary>
    public bool IsEmptyList()
    {
        return listData == null || listData.Count == 0;
    }
}
