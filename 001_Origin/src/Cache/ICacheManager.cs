namespace Origin.Cache
{
    /// <summary>
    /// 定义缓存管理器接口。
    /// </summary>
    public interface ICacheManager
    {

        /// <summary>
        /// 获取指定名称的缓存提供程序。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <returns></returns>
        CacheProviderBase GetCache(string name);

        /// <summary>
        /// 获取指定名称的缓存提供程序。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="name">名称。</param>
        /// <returns></returns>
        T GetCache<T>(string name) where T : CacheProviderBase;

        /// <summary>
        /// 获取缓存提供程序集。
        /// </summary>
        /// <returns></returns>
        CacheProviderBase[] GetCaches();

        /// <summary>
        /// 获取缓存描述符集。
        /// </summary>
        /// <returns></returns>
        CacheDescriptor[] GetDescriptors();

        /// <summary>
        /// 清理缓存提供程序中无效的缓存项。
        /// </summary>
        void Refresh();
    }
}
