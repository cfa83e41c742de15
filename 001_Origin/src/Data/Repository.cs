/*
 * Static entry point that hands out database contexts and repositories through two replaceable
 * factories held in static fields. Each factory property builds a default instance the first time
 * it is read with nothing stored. SetContext and SetRepository swap in other factories, so call
 * them before the matching Create methods. The two Create overloads for contexts go to the context
 * factory, and the generic Create passes an existing context to the repository factory.
 */
namespace Origin.Data
{
    /// <summary>
    /// 表示基于Repository的数据存储及查询操作
    /// </summary>
    public static class Repository
    {
        /// <summary>
        /// IDbContextFacotry
        /// </summary>
        private static IDbContextFacotry contextFactory;

        /// <summary>
        /// IDbContextFacotry
        /// 获取或设置的IDbContext工厂
        /// </summary>
        public static IDbContextFacotry ContextFacotry
        {
            get
            {
                // The field is null before any set, or after SetContext(null); either way a
                // default factory is built here and kept, so the property never returns null.
                if (contextFactory == null)
                {
                    contextFactory = new DbContextFacotry();
                }
                return contextFactory;
            }
        }
        /// <summary>
        /// IRepositoryFactory
        /// </summary>
        private static IRepositoryFactory repositoryFactory;
        /// <summary>
        /// IRepositoryFactory
        /// 获取或设置IRepository工厂
        /// </summary>
        public static IRepositoryFactory RepositoryFactory
        {
            get
            {
                // Same lazy default as the context factory: a null field, including one cleared by
                // SetRepository(null), is replaced by a new RepositoryFactory on read.
                if (repositoryFactory == null)
                {
                    repositoryFactory = new RepositoryFactory();
                }
                return repositoryFactory;
            }
        }

        /// <summary>
        /// 设置IDbContextFacotry
        /// </summary>
        /// <param name="factory"></param>
        public static void SetContext(IDbContextFacotry factory)
        {
            // Only later Create calls see the new factory; contexts already created are not
            // touched.
            contextFactory = factory;
        }
        /// <summary>
        /// 设置IRepositoryFactory
        /// </summary>
        /// <param name="factory"></param>
        public static void SetRepository(IRepositoryFactory factory)
        {
            repositoryFactory = factory;
        }

        /// <summary>
        /// 创建IDbContext
        /// </summary>
        /// <param name="name">连接名称</param>
        /// <returns></returns>
        public static IDbContext Create(string name)
        {
            // Reading the property here, not the field, is what triggers the default factory on
            // first use.
            return ContextFacotry.Create(name);
        }
        /// <summary>
        /// 创建IDbContext
        /// </summary>
        /// <param name="config">数据库配置</param>
        /// <returns></returns>
        public static IDbContext Create(DbConfig config)
        {
            return ContextFacotry.Create(config);
        }
        /// <summary>
        /// 创建IRepository
        /// </summary>
        /// <typeparam name="T">IRepository类型</typeparam>
        /// <param name="context">IDbContext</param>
        /// <returns></returns>
        public static T Create<T>(IDbContext context) where T : class
        {
            // With the default factory, T must implement IRepository<> and have a constructor
            // accepting the context, or this call throws.
            return RepositoryFactory.Create<T>(context);
        }
    }
}
