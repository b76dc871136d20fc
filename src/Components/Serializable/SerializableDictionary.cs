using System;
using UnityEngine;

namespace Components.Serializable
{
    /// <summary>
    /// Storage&lt;T&gt; holds exactly one value, in the public field data.
    /// </summary>
    public static class SerializableDictionary
    {
        /// <summary>
        /// 存储的列表，保存真正的数据
        /// </summary>
        /// <typeparam name="T">存储数据的类型</typeparam>
        public class Storage<T>
        {
            public T data;
        }
    }
}
