using System;

namespace Origin.Data
{
    /// <summary>
    /// 定义一个数据库实体化模板工厂。
    /// </summary>
    public interface IDbTemplateFactory
    {
        /// <summary>
        /// 创建模板实体对象。
        /// </summary>
        /// <param name="type">对象类型。</param>
        /// <returns></returns>
        IDbTemplate Create(Type type);
    }
}
