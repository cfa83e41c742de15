using Origin.Config;

namespace Origin.Cache
{
    /// <summary>
    /// 定义缓存管理器配置项。
    /// </summary>
    public class CacheConfig
    {
        /// <summary>
        /// 初始化<see cref="CacheConfig"/>的新实例。
        /// </summary>
        public CacheConfig()
        { }

        /// <summary>
        /// 获取或设置缓存清理时间间隔(单位秒)。
        /// </summary>
        public int RefreshInterval { get; set; }

        /// <summary>
        /// 获取或设置缓存提供程序组。
        /// </summary>
        public CacheProviderConfig[] Providers { get; set; }
    }

    /// <summary>
    /// 定义缓存提供程序配置项。
    /// </summary>
    public class CacheProviderConfig
    {
        /// <summary>
        /// 初始化<see cref="CacheProviderConfig"/>的新实例。
        /// </summary>
        public CacheProviderConfig()
        { }

        /// <summary>
        /// 获取或设置名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置过期时间(单位秒)。
        /// </summary>
        public int ExpireSeconds { get; set; }

        /// <summary>
        /// 获取或设置缓存提供程序类型。
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// 获取或设置参数组。
        /// </summary>
        public NameValueConfig[] Parameters { get; set; }
    }
}
