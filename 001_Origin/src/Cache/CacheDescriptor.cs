using System;

namespace Origin.Cache
{
    /// <summary>
    /// 定义一个缓存描述符。
    /// </summary>
    public class CacheDescriptor
    {
        /// <summary>
        /// 初始化<see cref="CacheDescriptor"/>的新实例。
        /// </summary>
        public CacheDescriptor()
        { }

        /// <summary>
        /// 获取或设置名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置缓存提供程序类型。
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// 获取或设置缓存命中的次数。
        /// </summary>
        public int HitCount { get; set; }

        /// <summary>
        /// 获取或设置缓存元素数量。
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 获取请求的次数。
        /// </summary>
        public int RequestCount { get; set; }

        /// <summary>
        /// 获取命中的百分比。
        /// </summary>
        public float HitPercent
        {
            get
            {
                if (RequestCount != 0)
                    return ((float)HitCount / (float)RequestCount) * 100;
                return 0;
            }
        }

        /// <summary>
        /// 获取或设置创建时间。
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
