/*
 * Checks the cache manager from end to end. A config reader supplies XML that names one provider,
 * and the manager builds that provider from its assembly-qualified type name. The test then drives
 * reads, cache hits, an added item and the timed expiry, and checks the counters the manager
 * reports. The nested provider fills its backing store from the name/value parameters in the
 * config.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Origin.Cache;
using Origin.Config;
using Xunit;

namespace Origin.Tests
{
    public class CacheTests
    {
        /// <summary>
        /// 调用方提供的缓存提供程序：存储源来自配置参数。
        /// </summary>
        public class ParameterCacheProvider : CacheProviderBase
        {
            /// <summary>
            /// The backing store. It is assigned only in Initialize, from the provider's configured
            /// parameters.
            /// </summary>
            private Dictionary<string, string> storage;

            public ParameterCacheProvider(CacheProviderConfig config) : base(config) { }

            protected override void Initialize()
            {
                storage = new Dictionary<string, string>();
                // Parameters may be absent from the config, so null counts as an empty list. A
                // repeated Name keeps the last Value.
                foreach (var item in Config.Parameters ?? new NameValueConfig[0])
                    storage[item.Name] = item.Value;
            }

            /// <summary>
            /// Does nothing, because the store is fixed once Initialize has read the parameters.
            /// </summary>
            public override void Reload() { }

            protected override object GetFromStorage(string key)
            {
                string value;
                // A missing key yields null rather than throwing, which the test's Get("nobody")
                // assertion relies on.
                return storage.TryGetValue(key, out value) ? value : null;
            }
        }

        class Reader : IConfigReader
        {
            public string[] Read()
            {
                // One config document: a refresh interval of 1 second and one provider, named
                // Users. Its items expire after 1 second, it is built from
                // ParameterCacheProvider's assembly-qualified name, and it has a single parameter,
                // admin=管理员.
                return new[] { "<Origin><Cache RefreshInterval=\"1\"><Providers>" +
                    "<CacheProviderConfig Name=\"Users\" ExpireSeconds=\"1\" Provider=\"" + typeof(ParameterCacheProvider).AssemblyQualifiedName + "\">" +
                    "<Parameters><NameValueConfig Name=\"admin\" Value=\"管理员\" /></Parameters></CacheProviderConfig>" +
                    "</Providers></Cache></Origin>" };
            }
        }

        [Fact]
        public void ManagerServesNamedProviderAndRefreshesExpiredItems()
        {
            CacheConfig config = new Configure(new Reader()).GetConfig<CacheConfig>("Cache");
            CacheManager manager = new CacheManager(config);

            // The name is asked for in lower case but configured as Users, so the test asserts
            // that lookup by name ignores case.
            CacheProviderBase cache = manager.GetCache("users");
            Assert.IsType<ParameterCacheProvider>(cache);
            Assert.Equal("管理员", cache.Get<string>("admin"));   // 从存储源读入
            Assert.Equal("管理员", cache.Get("admin"));           // 命中缓存
            Assert.Null(cache.Get("nobody"));
            cache.Add("guest", "访客");
            // The predicate is applied to cached values: neither key (admin, guest) starts with 访,
            // but the value 访客 does.
            Assert.Equal("访客", cache.CacheFirst<string>(key => key.StartsWith("访")));

            CacheDescriptor descriptor = manager.GetDescriptors()[0];
            Assert.Equal("Users", descriptor.Name);
            // Worked counts: the three Get calls (admin, admin, nobody) are requests, and only the
            // second admin is a hit. Count is 2 because admin and the added guest are held, while
            // the null for nobody is not.
            Assert.Equal(3, descriptor.RequestCount);
            Assert.Equal(1, descriptor.HitCount);
            Assert.Equal(2, descriptor.Count);

            // 过期一秒，时钟每秒清理一次。
            DateTime until = DateTime.Now.AddSeconds(5);
            // Polls for up to five seconds instead of sleeping a fixed time. The test goes on as
            // soon as the sweep has run and fails only if it never does.
            while (manager.GetDescriptors()[0].Count > 0 && DateTime.Now < until)
                Thread.Sleep(100);
            Assert.Equal(0, manager.GetDescriptors()[0].Count);
            // guest existed only through Add, so it is gone after expiry. admin comes back because
            // GetFromStorage still finds it in the parameters.
            Assert.Null(cache.Get("guest"));
            Assert.Equal("管理员", cache.Get("admin"));

            // A name that is not in the config throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => manager.GetCache("Orders"));
        }
    }
}
