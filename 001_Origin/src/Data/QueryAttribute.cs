using System;

namespace Origin.Data
{
    /// <summary>
    /// 数据访问对象条件设置 
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class QueryAttribute : Attribute
    {
        /// <summary>
        /// 实例化数据访问对象条件设置 
        /// </summary>
        /// <param name="type"> 数据访问对象条件设置类型</param>
        public QueryAttribute(QueryType type)
        {
            Type = type;
        }

        /// <summary>
        /// 获取数据访问对象条件设置类型
        /// </summary>
        public QueryType Type
        {
            get;
            protected set;
        }
    }
}
