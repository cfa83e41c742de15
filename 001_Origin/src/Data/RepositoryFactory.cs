/*
 * Builds repository objects by reflection. Create first checks through IsRepository that the
 * requested type implements IRepository<>. It then invokes a constructor of that type, passing the
 * context as the only argument.
 */
using System;
using System.Linq;

namespace Origin.Data
{
    /// <summary>
    /// 表示IRepository的工厂类
    /// </summary>
    public class RepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RepositoryFactory() { }

        #region IRepositoryFactory 成员

        /// <summary>
        /// 创建IRepository
        /// </summary>
        /// <typeparam name="T">数据访问对象</typeparam>
        /// <param name="context">IDbContext</param>
        /// <returns>T</returns>
        public virtual T Create<T>(IDbContext context)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            // The interface check runs before any instance is built, so an unsuitable type fails
            // with InvalidOperationException instead of being constructed.
            if (!IsRepository(typeof(T))) { throw new InvalidOperationException(string.Format("类型{0}未继承自IRepository基础接口。", typeof(T).FullName)); }

            // Activator matches the constructor to the single context argument; if no constructor
            // fits, reflection throws MissingMethodException.
            return (T)Activator.CreateInstance(typeof(T), context);
        }

        #endregion 

        /// <summary>
        /// 判断Type是否为IRepository
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>bool</returns>
        protected virtual bool IsRepository(Type type)
        {
            if (type == null) { throw new ArgumentNullException("type"); }

            // Counts interfaces constructed from IRepository<>, including inherited ones; e.g.
            // RepositoryBase<User> yields IRepository<User>, a count of 1, so true.
            if (type.GetInterfaces().Count(key => key.IsGenericType
                && key.GetGenericTypeDefinition() == typeof(IRepository<>) 
                && key.GetGenericArguments().Length == 1) == 0) 
                { return false; } 
            return true;
        }
    }
}
