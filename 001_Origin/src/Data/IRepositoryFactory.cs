namespace Origin.Data
{
    /// <summary>
    /// 定义一个存储库实例工厂类。
    /// </summary>
    public interface IRepositoryFactory
    {
        /// <summary>
        /// 创建一个存储库实例。
        /// </summary>
        /// <typeparam name="T">泛型类型。</typeparam>
        /// <param name="context">数据库上下文。</param>
        /// <returns></returns>
        T Create<T>(IDbContext context);
    }
}
