using System;
using System.Linq;

namespace Origin.Mapper
{
    /// <summary>
    /// 定义映射接口。
    /// </summary>
    public interface IMapping
    {
        /// <summary>
        /// 将对象进行映射。
        /// </summary>
        /// <param name="from">来源对象。</param>
        /// <param name="to">目标对象。</param>
        /// <returns></returns>
        object Map(object from, object to);

        /// <summary>
        /// 映射源对象，生成目标对象。
        /// </summary>
        /// <param name="from">来源对象。</param>
        /// <param name="toType">目标对象类型。</param>
        /// <returns></returns>
        object Map(object from, Type toType);

        /// <summary>
        /// 将对象进行映射。
        /// </summary>
        /// <typeparam name="T">目标类型。</typeparam>
        /// <param name="from">来源对象。</param>
        /// <param name="to">目标对象。</param>
        /// <returns></returns>
        T Map<T>(object from, T to);

        /// <summary>
        /// 映射源对象，生成目标对象。
        /// </summary>
        /// <typeparam name="T">目标类型。</typeparam>
        /// <param name="from">来源对象。</param>
        /// <returns></returns>
        T Map<T>(object from);
    }
}
