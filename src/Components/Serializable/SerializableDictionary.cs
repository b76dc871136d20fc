using System;
using System.Collections.Generic;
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

    /// <summary>
    /// A Dictionary that JsonUtility and prefab files keep as two lists, keys and values, in the
    /// same order.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        [SerializeField]
        protected List<TKey> keys = new List<TKey>();
        [SerializeField]
        protected List<TValue> values = new List<TValue>();

        public void OnBeforeSerialize()
        {
            keys.Clear();
            values.Clear();
            foreach (var pair in this)
            {
                keys.Add(pair.Key);
                values.Add(pair.Value);
            }
        }

        /// <summary>
        /// A later repeat of a key wins; keys without a value are left out.
        /// </summary>
        public void OnAfterDeserialize()
        {
            Clear();
            for (int i = 0; i < keys.Count && i < values.Count; i++)
            {
                this[keys[i]] = values[i];
            }
        }
    }
}
