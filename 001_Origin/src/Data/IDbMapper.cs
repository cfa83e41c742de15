using System;
using System.Linq;
using Origin.Mapper;

namespace Origin.Data
{
    /// <summary>
    /// 定义映射器。
    /// </summary>
    public interface IDbMapper
    {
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
