using System.Collections.Generic;

namespace Origin.Command
{
    /// <summary>
    /// 定义一个命令上下文处理数据的容器。
    /// </summary>
    public interface ICommandDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// 添加一个键值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="value">值。</param>
        void Add(string key, object value);

        /// <summary>
        /// 判断指定键是否存在。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        bool Contains(string key);

        /// <summary>
        /// 移除指定键对应的值。
        /// </summary>
        /// <param name="key">键。</param>
        void Remove(string key);

        /// <summary>
        /// 获取指定键对应的值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        object GetValue(string key);

        /// <summary>
        /// 获取或设置指定键对应的值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        object this[string key] { get; set; }

        /// <summary>
        /// 清空键值。
        /// </summary>
        void Clear();

        /// <summary>
        /// 获取元素数量。
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 获取值组。
        /// </summary>
        ICollection<object> Values { get; }

        /// <summary>
        /// 获取键组。
        /// </summary>
        ICollection<string> Keys { get; }


    }
}
