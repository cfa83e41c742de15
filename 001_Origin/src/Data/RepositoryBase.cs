using System;
using System.Collections.Generic;

namespace Origin.Data
{
    /// <summary>
    /// 表示IRepository的基类实现
    /// </summary>
    /// <typeparam name="T">数据库访问类型</typeparam>
    public class RepositoryBase<T> : IRepository<T>
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// 初始化IDbContext
        /// </summary>
        /// <param name="context">IDbContext</param>
        public RepositoryBase(IDbContext context)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            this.Context = context;
        }

        #endregion

        #region 属性

        /// <summary>
        /// IDbContext
        /// </summary>
        public IDbContext Context { get; protected set; }

        #endregion

        #region Repository操作

        /// <summary>
        /// 获取
        /// 根据SQL条件检索一条记录
        /// </summary>
        /// <param name="model">查询对象</param>
        /// <param name="tableName">表名</param>
        /// <returns>数据对象</returns>
        public virtual T Get(object model, string tableName = null)
        {
            if (model == null) { throw new ArgumentNullException("model"); }

            return this.Context.Get<T>(model, tableName);
        }
        /// <summary>
        /// 是否包含
        /// 检查存在性
        /// </summary>
        /// <param name="model">查询对象</param>
        /// <param name="tableName">表名</param>
        /// <returns>bool</returns>
        public virtual bool Contains(object model, string tableName = null)
        {
            if (model == null) { throw new ArgumentNullException("model"); }

            return this.Context.Contains<T>(model, tableName);
        }
        /// <summary>
        /// 插入
        /// 插入一条数据
        /// 支持自动裁剪Model
        /// </summary>
        /// <param name="model">数据对象</param>
        /// <param name="tableName">表名</param>
        public virtual void Insert(T model, string tableName = null)
        {
            if (model == null) { throw new ArgumentNullException("model"); }

            this.Context.Insert<T>(model, tableName);
        }
        /// <summary>
        /// 更新
        /// 更新数据
        /// 支持自动裁剪Model
        /// </summary>
        /// <param name="model">新值对象</param>
        /// <param name="tableName">表名</param>
        /// <returns>受影响行数</returns>
        public virtual int Update(object model, string tableName = null)
        {
            if (model == null) { throw new ArgumentNullException("model"); }

            return this.Context.Update<T>(model, tableName);
        }
        /// <summary>
        /// 删除
        /// 根据SQL条件删除数据
        /// </summary>
        /// <param name="model">查询对象</param>
        /// <param name="tableName">表名</param>
        /// <returns>受影响行数</returns>
        public virtual int Delete(object model, string tableName = null)
        {
            if (model == null) { throw new ArgumentNullException("model"); }

            return this.Context.Delete<T>(model, tableName);
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="queryModel">查询对象</param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="orderType">排序方式</param>
        /// <param name="display">检索键</param>
        /// <param name="top">Top</param>
        /// <param name="tableName">表名</param>
        /// <returns>数据集</returns>
        public virtual IEnumerable<T> Query(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc,
            string display = "*", int? top = null, string tableName = null)
        {
            if (queryModel == null) { throw new ArgumentNullException("queryModel"); }

            return this.Context.Query<T>(queryModel, orderBy, orderType, display, top, tableName);
        }
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageModel">分页模型</param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="orderType">排序方式</param>
        /// <param name="display">检索键</param>
        /// <param name="tableName">表名</param>
        /// <returns>IDbPage<T></returns>
        public virtual IDbPage<T> Paging(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, 
            string display = "*", string tableName = null)
        {
            if (pageModel == null) { throw new ArgumentNullException("pageModel"); }
            if (string.IsNullOrWhiteSpace(orderBy)) { throw new ArgumentNullException("orderBy"); }

            return this.Context.Paging<T>(pageModel, orderBy, orderType, display, tableName);
        }

        #endregion
    }
}
