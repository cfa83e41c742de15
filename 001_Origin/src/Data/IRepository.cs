using System.Collections.Generic;

namespace Origin.Data
{
    /// <summary>
    /// 定义一个数据库存储库。
    /// </summary>
    /// <typeparam name="T">实体类型。</typeparam>
    public interface IRepository<T>
    {
        /// <summary>
        /// 获取数据库上下文。
        /// </summary>
        IDbContext Context { get;  }

        /// <summary>
        /// 获取实体对象。
        /// </summary>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        /// <returns></returns>
        T Get(object model, string tableName = null);

        /// <summary>
        /// 检测是否存在记录。
        /// </summary>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        /// <returns></returns>
        bool Contains(object model, string tableName = null);

        /// <summary>
        /// 插入记录。
        /// </summary>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        void Insert(T model, string tableName = null);

        /// <summary>
        /// 修改记录。
        /// </summary>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        /// <returns></returns>
        int Update(object model, string tableName = null);

        /// <summary>
        /// 删除记录。
        /// </summary>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        /// <returns></returns>
        int Delete(object model, string tableName = null);

        /// <summary>
        /// 执行查询。
        /// </summary>
        /// <param name="queryModel">查询实体对象。</param>
        /// <param name="orderBy">排序名称。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">显示的字段组(SQLServer使用查询语法select中的display字段集，多个字段使用逗号分隔)。</param>
        /// <param name="top">查询显示的数量(默认0不生效，SQLServer使用select中的top，Oracle使用ROWNUM，Mysql使用limit)。</param>
        /// <param name="tableName">自定义的表名称。</param>
        /// <returns></returns>
        IEnumerable<T> Query(object queryModel,string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null);

        /// <summary>
        /// 执行查询分页。
        /// </summary>
        /// <param name="pageModel">分页实体对象。</param>
        /// <param name="orderBy">排序名称。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">显示的字段组</param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        IDbPage<T> Paging(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null);
    }
}
