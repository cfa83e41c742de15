using System;
using System.Reflection;

namespace Origin.Data
{
    /// <summary>
    /// 定义一个数据库列描述。
    /// </summary>
    public interface IDbColumn
    {
        /// <summary>
        /// 获取列名称。
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 获取是否是主键。
        /// </summary>
        bool Primary { get; }

        /// <summary>
        /// 获取长度。
        /// </summary>
        int Length { get; }

        /// <summary>
        /// 获取关联的成员。
        /// </summary>
        MemberInfo Member { get; }

        /// <summary>
        /// 获取类型。
        /// </summary>
        Type Type { get; }

        /// <summary>
        /// 获取实体对象中该列的值。
        /// </summary>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        object GetValue(object model);
    }
}
