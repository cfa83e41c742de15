using System.Collections.Generic;

namespace Origin.Data
{
    /// <summary>
    /// 定义数据库查询返回的分页对象。
    /// </summary>
    public interface IDbPage
    {
        /// <summary>
        /// 获取或设置当前页面条数。
        /// </summary>
        int PageSize { get; set; }

        /// <summary>
        /// 获取或设置当前索引。
        /// </summary>
        int CurrentIndex { get; set; }
    }

    /// <summary>
    /// 定义数据库查询返回的分页对象。
    /// </summary>
    public interface IDbPage<T>
    {
        /// <summary>
        /// 获取页面条数。
        /// </summary>
        int PageSize { get; }

        /// <summary>
        /// 获取当前索引。
        /// </summary>
        int CurrentIndex { get; }

        /// <summary>
        /// 获取总页面数。
        /// </summary>
        int TotalPage { get; }

        /// <summary>
        /// 获取总记录数。
        /// </summary>
        int TotalRecord { get; }

        /// <summary>
        /// 获取当前页面记录。
        /// </summary>
        IEnumerable<T> Records { get; }
    }
}
