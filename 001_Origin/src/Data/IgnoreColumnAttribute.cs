using System;

namespace Origin.Data
{
    /// <summary>
    /// 表示忽略字段设置
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class IgnoreColumnAttribute : Attribute
    {
        /// <summary>
        /// 实例化忽略设置
        /// </summary>
        public IgnoreColumnAttribute()
        {
        }
    }
}
