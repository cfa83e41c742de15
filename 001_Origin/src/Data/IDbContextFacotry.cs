using System.Data.Common;

namespace Origin.Data
{
    /// <summary>
    /// 定义上下文的工厂类。
    /// </summary>
    public interface IDbContextFacotry
    {
        /// <summary>
        /// 创建指定名称的上下文实例。
        /// </summary>
        /// <param name="name">上下文名称（数据库配置文件中的池名称）。</param>
        /// <returns></returns>
        IDbContext Create(string name);

        /// <summary>
        /// 创建指定配置的上下文实例。
        /// </summary>
        /// <param name="config">数据库操作上下文配置。</param>
        /// <returns></returns>
        IDbContext Create(DbConfig config);
    }
}
