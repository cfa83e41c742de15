/*
 * Takes a snapshot of a provider parameter's name, type, size and value so that a command record
 * can be kept and reported after the parameter itself changes or is reused.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Origin.Data
{
    /// <summary>
    /// 数据库请求参数记录信息类。
    /// </summary>
    public class DbRecordParameter
    {
        #region 构造函数

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public DbRecordParameter() { }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        /// <param name="parameter">需要记录的参数。</param>
        public DbRecordParameter(DbParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            // Values are copied at construction time, so a value written into the parameter after
            // this point, such as an output value, does not appear here.
            Name = parameter.ParameterName;
            Type = parameter.DbType;
            Size = parameter.Size;
            Value = parameter.Value;
            // A database null is stored as plain null, reversing the substitution that
            // CreateParameter makes, so listeners see null for missing values.
            if (Value == DBNull.Value)
            {
                Value = null;
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置参数名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置参数类型。
        /// </summary>
        public DbType Type { get; set; }

        /// <summary>
        /// 获取或设置参数值的长度。
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// 获取或设置参数值。
        /// </summary>
        public object Value { get; set; }

        #endregion
    }
}
