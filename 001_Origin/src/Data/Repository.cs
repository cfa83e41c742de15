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
        private static IDbContextFacotry context;

        /// <summary>
        /// IDbContextFacotry
        /// 获取或设置的IDbContext工厂
        /// </summary>
        public static IDbContextFacotry ContextFacotry
        {
            get
            {
                if (context == null)
                {
                    context = new DbContextFacotry();
                }
                return context;
            }
        }
        /// <summary>
        /// IRepositoryFactory
        /// </summary>
        private static IRepositoryFactory repository;
        /// <summary>
        /// IRepositoryFactory
        /// 获取或设置IRepository工厂
        /// </summary>
        public static IRepositoryFactory RepositoryFactory
        {
            get
            {
                if (repository == null)
                {
                    repository = new RepositoryFactory();
                }
                return repository;
            }
        }

        /// <summary>
        /// 设置IDbContextFacotry
        /// </summary>
        /// <param name="factory"></param>
        public static void SetContext(IDbContextFacotry factory)
        {
            context = factory;
        }
        /// <summary>
        /// 设置IRepositoryFactory
        /// </summary>
        /// <param name="factory"></param>
        public static void SetRepository(IRepositoryFactory factory)
        {
            repository = factory;
        }

        /// <summary>
        /// 创建IDbContext
        /// </summary>
        /// <param name="name">连接名称</param>
        /// <returns></returns>
        public static IDbContext Create(string name)
        {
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
            return RepositoryFactory.Create<T>(context);
        }
    }
}
