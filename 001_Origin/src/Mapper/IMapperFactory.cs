using System;

namespace Origin.Mapper
{
    /// <summary>
    /// 定义一个映射器工厂。
    /// </summary>
    public interface IMapperFactory
    {

        /// <summary>
        /// 返回此工厂是否适用于两个对象的映射。
        /// </summary>
        /// <param name="fromType">来源对象的类型。</param>
        /// <param name="toType">目标对象的类型。</param>
        /// <returns></returns>
        bool IsMatch(Type fromType, Type toType);

        /// <summary>
        /// 创建一个映射器。
        /// </summary>
        /// <param name="fromType">来源对象的类型。</param>
        /// <param name="toType">目标对象的类型。</param>
        /// <returns></returns>
        IMapper Create(Type fromType, Type toType);
    }
}
