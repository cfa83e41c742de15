/*
 * Holds the page size and the one-based page number that a paging query asks for; with no
 * arguments it asks for the first page of 20 rows.
 */
using System;

namespace Origin.Data
{
    /// <summary>
    /// 数据库查询分页信息类。
    /// </summary>
    public class DbPage : IDbPage
    {
        #region 构造函数

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public DbPage()
            : this(20, 1)
        {
        }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        /// <param name="pageSize">分页大小。</param>
        /// <param name="currentIndex">当前页数。</param>
        /// <exception cref="System.ArgumentOutOfRangeException">参数pageSize或currentIndex的值小于等于0。</exception>
        public DbPage(int pageSize, int currentIndex)
        {
            // Zero or negative values are rejected here, but the property setters below apply no
            // such check once the object exists.
            if (pageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("PageSize");
            }
            // Pages count from 1, so page 1 is the first page.
            if (currentIndex <= 0)
            {
                throw new ArgumentOutOfRangeException("CurrentIndex");
            }
            PageSize = pageSize;
            CurrentIndex = currentIndex;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置分页大小。
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 获取或设置当前页数。
        /// </summary>
        public int CurrentIndex { get; set; }

        #endregion
    }
}
