/*
 * Keeps key/value items in a case-insensitive dictionary guarded by a reader/writer lock, each
 * item carrying an absolute expiry computed from Config.ExpireSeconds. Get serves fresh items from
 * memory and otherwise falls back to the subclass's GetFromStorage, caching any non-null result.
 * Add and Remove write directly, and Remove immediately reloads the key through Get. The
 * CacheWhere, CacheFirst, CacheContains and CacheTake queries scan all values under the read lock,
 * expired or not, casting each to T. Refresh, driven by the manager's timer, purges items whose
 * expiry has passed, and subclasses supply Initialize, Reload and GetFromStorage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Origin.Cache
{
    /// <summary>
    /// 定义一个抽象缓存提供程序。
    /// </summary>
    public abstract class CacheProviderBase
    {
        /// <summary>
        /// 初始化<see cref="CacheProviderBase"/>的新实例。
        /// </summary>
        /// <param name="config">配置项。</param>
        public CacheProviderBase(CacheProviderConfig config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            // The dictionary, config and lock must exist before Initialize runs, because the
            // abstract Initialize is called last in this constructor and a subclass may already
            // use them there.
            Dictionary = new Dictionary<string, CacheItem>(StringComparer.OrdinalIgnoreCase);
            Config = config;
            CreateTime = DateTime.Now;
            Synchro = new Threading.ReaderWriterLockSafe();
            Initialize();
        }

        /// <summary>
        /// 执行初始化。
        /// </summary>
        protected abstract void Initialize();

        /// <summary>
        /// 获取或设置缓存存储。
        /// </summary>
        protected IDictionary<string, CacheItem> Dictionary { get; set; }

        /// <summary>
        /// 获取或设置同步器。
        /// </summary>
        protected Threading.ReaderWriterLockSafe Synchro { get; set; }

        /// <summary>
        /// 获取或设置缓存项已命中的次数。
        /// </summary>
        protected int HitCount;

        /// <summary>
        /// 获取或设置缓存项请求的次数。
        /// </summary>
        protected int RequestCount;

        /// <summary>
        /// 获取缓存被创建的时间。
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 获取或设置配置项。
        /// </summary>
        protected CacheProviderConfig Config { get; set; }

        /// <summary>
        /// 强制加载物理存储源缓存以确保缓存时效性。注意:方法执行挂起的话会导致整个缓存管理器阻塞。
        /// </summary>
        public abstract void Reload();

        /// <summary>
        /// 获取缓存描述符。
        /// </summary>
        /// <returns></returns>
        public CacheDescriptor GetDescriptor()
        {
            // The counters and Count are read together under the write lock, which excludes
            // concurrent Get readers as well as writers, so the snapshot is consistent.
            Synchro.EnterWriteLock();
            try
            {
                return new CacheDescriptor()
                {
                    Name = Config.Name,
                    HitCount = HitCount,
                    RequestCount = RequestCount,
                    Count = Dictionary.Count,
                    Provider = this.GetType().Name,
                    CreateTime = CreateTime
                };
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }

        /// <summary>
        /// 添加缓存项。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="value">值。</param>
        public virtual void Add(string key, object value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException("key");

            Synchro.EnterWriteLock();
            try
            {
                // Adding an existing key replaces its item and restarts its expiry.
                if (Dictionary.ContainsKey(key))
                    Dictionary.Remove(key);
                // With ExpireSeconds 30 the item expires 30 seconds from now; zero or a negative
                // value gives DateTime.MaxValue, so the item never expires and Refresh never
                // removes it.
                Dictionary.Add(key, new CacheItem()
                {
                    Key = key,
                    Value = value,
                    ExpirationTime = Config.ExpireSeconds > 0 ? DateTime.Now.AddSeconds(Config.ExpireSeconds) : DateTime.MaxValue
                });
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }

        /// <summary>
        /// 获取缓存项。
        /// </summary>
        /// <param name="key">键。</param>
        public virtual object Get(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException("key");
            Synchro.EnterReadLock();
            try
            {
                // Several readers can hold the read lock at once, so the counters are raised with
                // Interlocked. Every call counts as a request, while only a present and unexpired
                // item counts as a hit.
                Interlocked.Increment(ref RequestCount);
                // An item whose ExpirationTime has passed is treated as missing even if Refresh
                // has not yet removed it.
                if (Dictionary.ContainsKey(key) && Dictionary[key].ExpirationTime > DateTime.Now)
                {
                    Interlocked.Increment(ref HitCount);
                    return Dictionary[key].Value;
                }
            }
            finally
            {
                Synchro.ExitReadLock();
            }
            // The storage read runs outside any lock, so other threads can read and write the
            // cache meanwhile. A null result is not cached and Get returns null, so the next call
            // queries storage again.
            object value = GetFromStorage(key);
            if (value != null)
            {
                CacheItem item = new CacheItem()
                {
                    Key = key,
                    Value = value,
                    ExpirationTime = Config.ExpireSeconds > 0 ? DateTime.Now.AddSeconds(Config.ExpireSeconds) : DateTime.MaxValue
                };
                Synchro.EnterWriteLock();
                try
                {
                    // Another thread may have stored the key while storage was being read, so any
                    // existing item is replaced by this one.
                    if (Dictionary.ContainsKey(key))
                        Dictionary.Remove(key);
                    Dictionary.Add(key, item);
                    return value;
                }
                finally
                {
                    Synchro.ExitWriteLock();
                }
            }
            return null;
        }

        /// <summary>
        /// 获取缓存项。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="key">键。</param>
        /// <returns></returns>
        public virtual T Get<T>(string key)
        {
            // A null result becomes default(T), for example 0 for int; a non-null value of another
            // type makes the cast throw.
            object value = Get(key);
            if (value != null)
                return (T)value;
            return default(T);
        }

        /// <summary>
        /// 从缓存提供程序所依赖的源中获取缓存项。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected abstract object GetFromStorage(string key);

        /// <summary>
        /// 移除键对应的缓存项。
        /// </summary>
        /// <param name="key">键。</param>
        public virtual void Remove(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException("key");
            Synchro.EnterWriteLock();
            try
            {
                if (Dictionary.ContainsKey(key))
                    Dictionary.Remove(key);
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
            // After removal the key is fetched again through Get, which counts a request and, if
            // storage returns a value, puts a fresh item back.
            Get(key);
        }

        /// <summary>
        /// 通过谓词来检索缓存中匹配的缓存项组。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="queryFunction">谓词。</param>
        /// <returns></returns>
        public virtual ICollection<T> CacheWhere<T>(Func<T, bool> queryFunction)
        {
            if (queryFunction == null)
                throw new ArgumentNullException("queryFunction");
            Synchro.EnterReadLock();
            try
            {
                List<T> result = new List<T>();
                foreach (var item in Dictionary.Values)
                {
                    // Each cached value is cast to T, so any value that is not T-compatible makes
                    // the cast throw while the read lock is held; the finally block still releases
                    // the lock.
                    if (queryFunction((T)item.Value))
                        result.Add((T)item.Value);
                }
                return result;
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }
        
        /// <summary>
        /// 通过谓词来检索缓存中匹配的缓存项。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="queryFunction">谓词。</param>
        /// <returns></returns>
        public virtual T CacheFirst<T>(Func<T, bool> queryFunction)
        {
            if (queryFunction == null)
                throw new ArgumentNullException("queryFunction");
            Synchro.EnterReadLock();
            try
            {
                foreach (var item in Dictionary.Values)
                {
                    if (queryFunction((T)item.Value))
                        return (T)item.Value;
                }
                return default(T);
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }

        /// <summary>
        /// 检测是否存在满足条件的缓存项。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="queryFunction"></param>
        /// <returns></returns>
        public virtual bool CacheContains<T>(Func<T, bool> queryFunction)
        {
            if (queryFunction == null)
                throw new ArgumentNullException("queryFunction");
            Synchro.EnterReadLock();
            try
            {
                foreach (var item in Dictionary.Values)
                {
                    if (queryFunction((T)item.Value))
                        return true;
                }
                return false;
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }

        /// <summary>
        /// 通过谓词来检索缓存中匹配的缓存项指定数量的结果集。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="queryFunction">谓词。</param>
        /// <param name="count">检索数量。</param>
        /// <returns></returns>
        public virtual ICollection<T> CacheTake<T>(Func<T, bool> queryFunction, int count)
        {
            if (queryFunction == null)
                throw new ArgumentNullException("queryFunction");
            Synchro.EnterReadLock();
            try
            {
                List<T> result = new List<T>();
                foreach (var item in Dictionary.Values)
                {
                    if (queryFunction((T)item.Value))
                        result.Add((T)item.Value);
                    // The count check follows the add, so with count 3 the scan stops right after
                    // the third match. With count 0 or less it stops after the first item,
                    // returning at most one match.
                    if (result.Count >= count)
                        break;
                }
                return result;
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }

        /// <summary>
        /// 刷新缓存实现清理过期缓存项。
        /// </summary>
        public virtual void Refresh()
        {
            // Expired keys are gathered under the read lock first and removed under the write lock
            // only when there are any. This way the write lock, which blocks every Get, is not
            // taken on a pass with nothing to purge.
            List<string> keys = new List<string>();
            Synchro.EnterReadLock();
            try
            {
                foreach (var item in Dictionary)
                {
                    if (item.Value.ExpirationTime < DateTime.Now)
                        keys.Add(item.Key);
                }
            }
            finally
            {
                Synchro.ExitReadLock();
            }

            if (keys.Count > 0)
            {
                Synchro.EnterWriteLock();
                try
                {
                    foreach (var key in keys)
                        Dictionary.Remove(key);
                }
                finally
                {
                    Synchro.ExitWriteLock();
                }
            }
        }
        
    }
}
