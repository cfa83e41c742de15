using System;

namespace Origin.Data
{
    /// <summary>
    /// 数据访问对象主键设置 
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class PrimaryAttribute : Attribute
    {
        /// <summary>
        /// 实例化数据访问对象主键设置 
        /// </summary>
        public PrimaryAttribute()
        {
        }
    }
}
