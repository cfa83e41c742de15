using System;

namespace Origin.Data
{
    /// <summary>
    /// 定义一个数据库实体化模板描述。
    /// </summary>
    public interface IDbTemplate
    {
        /// <summary>
        /// 获取模板名称。
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// 获取数据库表名。
        /// </summary>
        string TableName { get; }
        

        /// <summary>
        /// 获取类型。
        /// </summary>
        Type Type { get; }
        

        /// <summary>
        /// 获取自定义属性。
        /// </summary>
        Attribute[] Attributes { get; }

        /// <summary>
        /// 获取列组。
        /// </summary>
        /// <returns></returns>
        IDbColumn[] GetColumns();

        /// <summary>
        /// 获取成员。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <returns></returns>
        IDbColumn GetColumn(string name);
    }
}
