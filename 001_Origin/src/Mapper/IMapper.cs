using System;
using System.Linq;

namespace Origin.Mapper
{
    /// <summary>
    /// 定义一个映射器。
    /// </summary>
    public interface IMapper
    {

        /// <summary>
        /// 获取源类型。
        /// </summary>
        Type FromType { get; }

        /// <summary>
        /// 获取目标类型。
        /// </summary>
        Type ToType { get; }

        /// <summary>
        /// 映射两个对象。
        /// </summary>
        /// <param name="from">来源对象。</param>
        /// <param name="to">目标对象。</param>
        /// <returns></returns>
        object Map(object from, object to);

        /// <summary>
        /// 映射两个对象。
        /// </summary>
        /// <param name="from">来源对象。</param>
        /// <param name="toType">目标对象类型。</param>
        /// <returns></returns>
        object Map(object from, Type toType);
    }
}
