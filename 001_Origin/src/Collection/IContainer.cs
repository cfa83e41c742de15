using System;
using System.Collections.Generic;

namespace Origin.Collection
{
    /// <summary>
    /// 定义一个键值对容器。
    /// </summary>
    /// <typeparam name="TKey">键的类型。</typeparam>
    /// <typeparam name="TValue">值的类型。</typeparam>
    public interface IContainer<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        
        /// <summary>
        /// 获取同步器。
        /// </summary>
        Threading.ReaderWriterLockSafe Synchro { get; }

        /// <summary>
        /// 获取对容器是否处理线程安全。
        /// </summary>
        bool Safety { get; }

        /// <summary>
        /// 添加一个元素。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="value">值。</param>
        void Add(TKey key, TValue value);

        /// <summary>
        /// 添加一组元素。
        /// </summary>
        /// <param name="dictionary"></param>
        void Add(IDictionary<TKey, TValue> dictionary);

        /// <summary>
        /// 返回对容器内部是否包含指定的键。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        bool Contains(TKey key);

        /// <summary>
        /// 移除指定的键。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        bool Remove(TKey key);

        /// <summary>
        /// 获取指定键对应的值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        TValue GetValue(TKey key);

        /// <summary>
        /// 获取指定键对应的值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        TValue this[TKey key] { get; set; }

        /// <summary>
        /// 清空容器。
        /// </summary>
        void Clear();

        /// <summary>
        /// 获取元素数量。
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 获取值组。
        /// </summary>
        ICollection<TValue> Values { get; }

        /// <summary>
        /// 获取键组。
        /// </summary>
        ICollection<TKey> Keys { get; }

        /// <summary>
        /// 返回容器的拷贝。
        /// </summary>
        /// <returns></returns>
        IDictionary<TKey, TValue> AsDictionary();
    }

    /// <summary>
    /// 定义一个哈希容器。
    /// </summary>
    /// <typeparam name="T">值的类型。</typeparam>
    public interface IHashContainer<T> : IEnumerable<KeyValuePair<string, IHashContainer<T>>>, IDisposable
    {

        /// <summary>
        /// 获取或设置当前节点的键。
        /// </summary>
        string Key { get; }

        /// <summary>
        /// 获取或设置当前节点的值。
        /// </summary>
        T Value { get; set; }

        /// <summary>
        /// 获取节点内部的键集。
        /// </summary>
        string[] keys { get; }

        /// <summary>
        /// 获取当前节点的深度。
        /// </summary>
        int Depth { get; }

        /// <summary>
        /// 返回当前节点是否是根节点。
        /// </summary>
        bool IsRoot { get; }

        /// <summary>
        /// 返回当前节点是否是底节点。
        /// </summary>
        bool IsBottom { get; }

        /// <summary>
        /// 获取根节点。
        /// </summary>
        IHashContainer<T> Root { get; }

        /// <summary>
        /// 获取父节点。
        /// </summary>
        IHashContainer<T> Parent { get; }

        /// <summary>
        /// 获取同步器。
        /// </summary>
        Threading.ReaderWriterLockSafe Synchro { get; }

        /// <summary>
        /// 获取是否线程安全。
        /// </summary>
        bool Safe { get; }

        /// <summary>
        /// 添加一个值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="value">值。</param>
        void Add(string key, IHashContainer<T> value);

        /// <summary>
        /// 添加一个值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="value">值。</param>
        void Add(string key, T value);

        /// <summary>
        /// 添加一个值。
        /// </summary>
        /// <param name="keys">键或键组。</param>
        /// <param name="value">值。</param>
        void Add(string[] keys, T value);

        /// <summary>
        /// 获取指定键的值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        T GetValue(string key);

        /// <summary>
        /// 横向树状结构查找。
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        T this[params string[] keys] { get; set; }

        /// <summary>
        /// 横向树状结构查找。
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        T GetValue(params string[] keys);

        /// <summary>
        /// 横向树状结构查找所有节点下的值。
        /// </summary>
        /// <param name="keys">按次序指定的节点键组。</param>
        /// <returns></returns>
        ICollection<T> GetValues(params string[] keys);

        /// <summary>
        /// 获取指定键的节点。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        IHashContainer<T> GetNode(string key);

        /// <summary>
        /// 横向树状结构查找。
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        IHashContainer<T> GetNode(params string[] keys);

        /// <summary>
        /// 返回是否包含指定键的值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        bool Contains(string key);

        /// <summary>
        /// 横向树状结构查找。
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        bool Contains(params string[] keys);

        /// <summary>
        /// 移除指定的键。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        bool Remove(string key);

        /// <summary>
        /// 横向树状结构查找。
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        bool Remove(params string[] keys);

        /// <summary>
        /// 获取当前节点下的键集。
        /// </summary>
        ICollection<string> Keys { get; }

        /// <summary>
        /// 获取当前节点下的值集。
        /// </summary>
        ICollection<T> Values { get; }

        /// <summary>
        /// 获取当前节点下集合。
        /// </summary>
        ICollection<IHashContainer<T>> Nodes { get; }

        /// <summary>
        /// 清空当前节点。
        /// </summary>
        void Clear();

        /// <summary>
        /// 获取当前节点下级节点总数量。
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 返回当前节点的副本简介。
        /// </summary>
        /// <returns></returns>
        IDictionary<string, IHashContainer<T>> AsDictionary();
    }

    /// <summary>
    /// 定义一个只读容器。
    /// </summary>
    /// <typeparam name="TKey">键的类型。</typeparam>
    /// <typeparam name="TValue">值的类型。</typeparam>
    public interface IReadonlyContainer<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, IDisposable
    {

        /// <summary>
        /// 返回对容器内部是否包含指定的键。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        bool Contains(TKey key);

        /// <summary>
        /// 获取指定键对应的值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        TValue GetValue(TKey key);

        /// <summary>
        /// 获取指定键对应的值。
        /// </summary>
        /// <param name="key">键。</param>
        /// <returns></returns>
        TValue this[TKey key] { get; }

        /// <summary>
        /// 获取元素数量。
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 获取值组。
        /// </summary>
        ICollection<TValue> Values { get; }

        /// <summary>
        /// 获取键组。
        /// </summary>
        ICollection<TKey> Keys { get; }

        /// <summary>
        /// 返回容器的拷贝。
        /// </summary>
        /// <returns></returns>
        IDictionary<TKey, TValue> AsDictionary();
    }

}
