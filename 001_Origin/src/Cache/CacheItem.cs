using System;

namespace Origin.Cache
{
    /// <summary>
    /// 定义缓存项。
    /// </summary>
    public class CacheItem
    {
        /// <summary>
        /// 初始化<see cref="CacheItem"/>的新实例。
        /// </summary>
        public CacheItem()
        { }

        /// <summary>
        /// 获取或设置键。
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 获取或设置值。
        /// </summary>
        public object Value { get; set; }
       
        /// <summary>
        /// 获取或设置过期时间。
        /// </summary>
        public DateTime ExpirationTime { get; set; }
    }
}
