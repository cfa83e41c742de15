/*
 * Class-level attribute that names the database table for a data class. Because Inherited is
 * false, a derived class does not pick up its base class's table name and needs its own attribute.
 * A blank name is rejected in the constructor.
 */
using System;

namespace Origin.Data
{
    /// <summary>
    /// 表示表设置
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class TableAttribute : Attribute
    {
        /// <summary>
        /// 实例化表设置
        /// </summary>
        /// <param name="tableName">数据库表名称</param>
        public TableAttribute(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new ArgumentNullException("tableName");
            }
            TableName = tableName;
        }

        /// <summary>
        /// 获取数据库表名称
        /// </summary>
        public string TableName
        {
            get;
            protected set;
        }
    }
}
