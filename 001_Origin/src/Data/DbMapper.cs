/*
 * Guards the two mapping entry points against null arguments and passes every conversion on to a
 * Mapping instance built from four mapper factories. Both overloads are virtual and the provider
 * is a protected settable property, so a subclass can change the checks or the underlying mapping.
 */
using System;
using System.Linq;
using Origin.Mapper;

namespace Origin.Data
{
    /// <summary>
    /// 数据库对象映射类。
    /// </summary>
    public class DbMapper : IDbMapper
    {
        #region 构造函数

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public DbMapper()
        {
            // The provider is built once per instance from the data table, data row, dictionary
            // and class mapper factories, in that order, and is reused for every call.
            Provider = new Mapping(new DataTableMapperFactory(), new DataRowMapperFactory(), new DictionaryMapperFactory(), new ClassMapperFactory());
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置对象映射提供器。
        /// </summary>
        protected IMapping Provider { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// 转换对象。
        /// </summary>
        /// <param name="from">来源对象。</param>
        /// <param name="to">目标对象。</param>
        /// <returns>返回转换后的目标对象。</returns>
        /// <exception cref="System.ArgumentNullException">参数from或to为null。</exception>
        public virtual object Map(object from, object to)
        {
            // Both arguments are checked before the provider is reached, so it never receives a
            // null source or target.
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            return Provider.Map(from, to);
        }

        /// <summary>
        /// 转换对象。
        /// </summary>
        /// <param name="from">来源对象。</param>
        /// <param name="toType">目标对象类型。</param>
        /// <returns>返回转换后的目标对象。</returns>
        /// <exception cref="System.ArgumentNullException">参数from或toType为null。</exception>
        public virtual object Map(object from, Type toType)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            return Provider.Map(from, toType);
        }

        #endregion
    }
}
