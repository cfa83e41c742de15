using System;
using System.Collections.Generic;

namespace Origin.Data
{
    /// <summary>
    /// 表示数据的一页
    /// </summary>
    /// <typeparam name="T">泛型参数</typeparam>
    public class DbPage<T> : IDbPage<T>
    {
        /// <summary>
        /// 构造函数
        /// 初始化每页数量、当前页、总页数、总记录数及当前页数据列表
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="currentIndex">当前页</param>
        /// <param name="totalPage">总页数</param>
        /// <param name="totalRecord">总记录数</param>
        /// <param name="records">当前页数据列表</param>
        public DbPage(int pageSize, int currentIndex, int totalPage, int totalRecord, IEnumerable<T> records)
        {
            if (pageSize <= 0) { throw new ArgumentOutOfRangeException("pageSize"); }
            if (currentIndex <= 0) { throw new ArgumentOutOfRangeException("currentIndex"); }
            if (totalPage < 0) { throw new ArgumentOutOfRangeException("totalPage"); }
            if (totalRecord < 0) { throw new ArgumentOutOfRangeException("totalRecord"); }

            PageSize = pageSize;
            CurrentIndex = currentIndex;
            TotalPage = totalPage;
            TotalRecord = totalRecord;
            Records = records;
        }

        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize { get; protected set; }
        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentIndex { get; protected set; }
        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPage { get; protected set; }
        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalRecord { get; protected set; }
        /// <summary>
        /// 当前页数据列表
        /// </summary>
        public IEnumerable<T> Records { get; protected set; }
    }
}
