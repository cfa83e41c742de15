/*
 * Keyed store of arbitrary values attached to a command context, wrapping a Dictionary whose keys
 * compare ordinally and ignore case. Every keyed member rejects a null, empty or whitespace-only
 * key with ArgumentNullException. Writing a duplicate key overwrites the value instead of failing,
 * and reading an absent key yields null instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace Origin.Command
{
    /// <summary>
    /// 自定义的命令数据存储集合
    /// </summary>
    public class CommandDictionary : ICommandDictionary, IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// 初始化自定义的命令数据存储集合的新实例
        /// </summary>
        public CommandDictionary()
        {
            // OrdinalIgnoreCase makes "UserId" and "userid" the same entry for Add, Contains,
            // Remove and GetValue alike.
            this.Dictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取命令数据的存储集合
        /// </summary>
        protected IDictionary<string, object> Dictionary
        {
            get;
            set;
        }

        /// <summary>
        /// 添加或设置一个命令执行数据值
        /// </summary>
        /// <param name="key">命令执行数据的Key</param>
        /// <param name="value">命令执行数据的Value</param>
        public virtual void Add(string key, object value)
        {
            if (String.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }
            // Removing first turns Add into add-or-replace: a second Add with an existing key, in
            // any casing, replaces the value instead of throwing ArgumentException, and the stored
            // key takes the casing of the latest call.
            if (this.Dictionary.ContainsKey(key))
            {
                this.Dictionary.Remove(key);
            }
            this.Dictionary.Add(key, value);
        }

        /// <summary>
        /// 判断当前数据集合中是否包含指定名称的数据项
        /// </summary>
        /// <param name="key">数据项的名称</param>
        /// <returns>判断包含后返回的结果</returns>
        public virtual bool Contains(string key)
        {
            if (String.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }
            return this.Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// 移除当前数据集合中指定名称的数据项
        /// </summary>
        /// <param name="key">数据项的名称</param>
        public virtual void Remove(string key)
        {
            if (String.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }
            // Removing a key that is not present does nothing.
            this.Dictionary.Remove(key);
        }

        /// <summary>
        /// 获取指定名称的数据项的数据值
        /// </summary>
        /// <param name="key">数据项的名称</param>
        /// <returns>获取到的数据项数据值</returns>
        public virtual object GetValue(string key)
        {
            if (String.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }
            // A missing key returns null, which cannot be told apart from a key stored with a null
            // value; use Contains when the difference matters.
            if (this.Dictionary.ContainsKey(key))
            {
                return this.Dictionary[key];
            }
            return null;
        }

        /// <summary>
        /// 获取一个指定名称的数据项值
        /// </summary>
        /// <param name="key">数据项的名称</param>
        /// <returns>获取到的数据值</returns>
        public virtual object this[string key]
        {
            get
            {
                // Both accessors go through GetValue and Add, so the indexer has the same key
                // checks, null-on-missing reads and overwrite-on-write behaviour.
                return this.GetValue(key);
            }
            set
            {
                this.Add(key, value);
            }
        }

        /// <summary>
        /// 清除当前数据集合中的所有数据项
        /// </summary>
        public virtual void Clear()
        {
            this.Dictionary.Clear();
        }

        /// <summary>
        /// 获取当前数据集合中的数据项总数
        /// </summary>
        public virtual int Count
        {
            get
            {
                return this.Dictionary.Count;
            }
        }

        /// <summary>
        /// 获取当前数据集合中的所有数据值集合
        /// </summary>
        public virtual ICollection<object> Values
        {
            get
            {
                // Hands back the wrapped dictionary's own Values collection; no copy is made here.
                return this.Dictionary.Values;
            }
        }

        /// <summary>
        /// 获取当前数据集合中的所有名称集合
        /// </summary>
        public virtual ICollection<string> Keys
        {
            get
            {
                return this.Dictionary.Keys;
            }
        }

        /// <summary>
        /// 获取当前数据字典中所有数据项的集合
        /// </summary>
        /// <returns>返回当前数据字典的枚举器</returns>
        public virtual IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return this.Dictionary.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.Dictionary.GetEnumerator();
        }
    }
}
