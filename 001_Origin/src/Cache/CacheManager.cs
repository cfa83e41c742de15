/*
 * Holds a case-insensitive set of named cache providers built from configuration and periodically
 * purges their expired entries. Initialize creates each provider by reflection from its configured
 * type name and passes the provider's own config item to its constructor. It then starts a timer
 * that calls Refresh on every tick. Lookups go through GetCache, and GetDescriptors gathers
 * per-provider statistics. Refresh visits every provider and logs, rather than rethrows, a
 * failure, so one failing provider does not stop the others from being cleaned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Origin.Config;
using Origin.Time;

namespace Origin.Cache
{
    /// <summary>
    /// 定义一个缓存管理器。
    /// </summary>
    public class CacheManager : ICacheManager
    {
        /// <summary>
        /// 初始化<see cref="CacheManager"/>的新实例。
        /// </summary>
        public CacheManager()
        {
            // The config provider is resolved through Reversing and the "Cache" section is read;
            // when that section is absent, a default of a 60-second refresh interval and no
            // providers is used, so the manager still starts with an empty provider set.
            var config = Reversing.Create<IConfigProvider>().GetConfig<CacheConfig>("Cache");
            if (config == null)
                Initialize(new CacheConfig() { RefreshInterval = 60, Providers = new CacheProviderConfig[0] });
            else
                Initialize(config);
        }

        /// <summary>
        /// 使用配置项初始化<see cref="CacheManager"/>的新实例。
        /// </summary>
        /// <param name="config">配置项。</param>
        public CacheManager(CacheConfig config)
        {
            Initialize(config);
        }

        /// <summary>
        /// 初始化实例对象。
        /// </summary>
        /// <param name="config"></param>
        protected virtual void Initialize(CacheConfig config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            Providers = new Dictionary<string, CacheProviderBase>(StringComparer.OrdinalIgnoreCase);
            if (config.Providers != null && config.Providers.Length != 0)
            {
                foreach (var item in config.Providers)
                {
                    // Names compare case-insensitively, so if two entries are named "Main" and
                    // "main" the later one replaces the earlier.
                    if (Providers.ContainsKey(item.Name))
                        Providers.Remove(item.Name);
                    // Type.GetType throws when the type name cannot be resolved (case is ignored).
                    // The chosen type needs a constructor that accepts a CacheProviderConfig,
                    // since the config item is the only argument passed.
                    Providers.Add(item.Name, (CacheProviderBase)Activator.CreateInstance(Type.GetType(item.Provider, true, true), item));
                }
            }
            this.Config = config;
            // RefreshInterval is in seconds and is multiplied by 1000, so the default 60 becomes
            // 60000; each tick runs Refresh.
            Timer = new AsynchroTimer((key) => { Refresh(); }, config.RefreshInterval * 1000, true);
            Timer.Start(null);
        }

        /// <summary>
        /// 获取缓存管理时钟。
        /// </summary>
        protected AsynchroTimer Timer { get; set; }

        /// <summary>
        /// 获取配置项。
        /// </summary>
        protected CacheConfig Config { get; set; }

        /// <summary>
        /// 获取缓存提供程序集。
        /// </summary>
        protected IDictionary<string, CacheProviderBase> Providers { get; set; }

        /// <summary>
        /// 获取指定名称的缓存提供程序。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <returns></returns>
        public virtual CacheProviderBase GetCache(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");
            // Lookup is case-insensitive; an unknown name raises InvalidOperationException rather
            // than returning null.
            if (!Providers.ContainsKey(name))
                throw new InvalidOperationException(string.Format("找不到名称为{0}的缓存提供程序。", name));
            return Providers[name];
        }

        /// <summary>
        /// 获取指定名称的缓存提供程序。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="name">名称。</param>
        /// <returns></returns>
        public virtual T GetCache<T>(string name) where T : CacheProviderBase
        {
            // The cast throws InvalidCastException if the provider registered under this name is
            // not a T.
            return (T)GetCache(name);
        }

        /// <summary>
        /// 获取缓存提供程序集。
        /// </summary>
        /// <returns></returns>
        public virtual CacheProviderBase[] GetCaches()
        {
            return Providers.Values.ToArray();
        }

        /// <summary>
        /// 获取缓存描述符集。
        /// </summary>
        /// <returns></returns>
        public virtual CacheDescriptor[] GetDescriptors()
        {
            return Providers.Values.Select(key => key.GetDescriptor()).ToArray();
        }

        /// <summary>
        /// 清理缓存提供程序中无效的缓存项。
        /// </summary>
        public virtual void Refresh()
        {
            foreach (var item in Providers.Values)
            {
                try
                {
                    item.Refresh();
                }
                catch (Exception exception)
                {
                    NoteHelper.AddNote("~/Note/Cache", string.Format("使用{0}缓存提供程序清理缓存时产生的异常", item.GetType().FullName), exception, true);
                }
            }
        }
    }
}
