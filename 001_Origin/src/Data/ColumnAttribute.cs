/*
 * Attribute for a property or field that gives the database column name it maps to. The
 * constructor rejects a null, empty or whitespace name with ArgumentNullException, so ColumnName
 * is never blank after construction.
 */
using System;

namespace Origin.Data
{
    /// <summary>
    /// 表示字段设置
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class ColumnAttribute : Attribute
    {
        /// <summary>
        /// 实例化字段设置
        /// </summary>
        /// <param name="columnName">数据库字段名称</param>
        public ColumnAttribute(string columnName)
        {
            if (string.IsNullOrWhiteSpace(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            ColumnName = columnName;
        }

        /// <summary>
        /// 获取数据访问对象数据库字段名称
        /// </summary>
        public string ColumnName
        {
            get;
            // The protected setter lets subclasses change the name later; outside code can only
            // read it.
            protected set;
        }
    }
}
