using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Origin.Data
{
    /// <summary>
    /// 定义一个数据库上下文。
    /// </summary>
    public interface IDbContext : IDisposable
    {
        /// <summary>
        /// 获取或设置模板工厂。
        /// </summary>
        IDbTemplateFactory Template { get; set; }

        /// <summary>
        /// 获取或设置映射器。
        /// </summary>
        IDbMapper Mapper { get; set; }

        /// <summary>
        /// 获取或设置监听组。
        /// </summary>
        IDbListener[] Listeners { get; set; }

        /// <summary>
        /// 获取或设置超时时间（单位：秒）。
        /// </summary>
        int CommandTimeout { get; set; }

        /// <summary>
        /// 打开数据库连接。
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭数据库连接。
        /// </summary>
        void Close();

        /// <summary>
        /// 开始事务。
        /// </summary>
        void Begin();

        /// <summary>
        /// 开始事务。
        /// </summary>
        /// <param name="level">隔离级别。</param>
        void Begin(IsolationLevel level);

        /// <summary>
        /// 提交事务。
        /// </summary>
        void Commit();

        /// <summary>
        /// 回滚事务。
        /// </summary>
        void Rollback();

        /// <summary>
        /// 创建数据库参数。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <param name="type">类型。</param>
        /// <param name="size">大小。</param>
        /// <param name="value">值。</param>
        /// <returns></returns>
        DbParameter CreateParameter(string name, DbType type, int size, object value);

        /// <summary>
        /// 创建数据库参数。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <param name="type">类型。</param>
        /// <param name="direction">方向。</param>
        /// <param name="size">大小。</param>
        /// <param name="value">值。</param>
        /// <returns></returns>
        DbParameter CreateParameter(string name, DbType type, ParameterDirection direction, int size, object value);

        /// <summary>
        /// 创建数据库参数。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <param name="type">类型。</param>
        /// <param name="direction">方向。</param>
        /// <param name="isNullable">是否可为空。</param>
        /// <param name="size">大小。</param>
        /// <param name="sourceColumn">源列。</param>
        /// <param name="sourceColumnNullMapping">映射到DataRow时是否允许为空。</param>
        /// <param name="version">数据行版本。</param>
        /// <param name="value">值。</param>
        /// <returns></returns>
        DbParameter CreateParameter(string name, DbType type, ParameterDirection direction, bool isNullable, int size, string sourceColumn, bool sourceColumnNullMapping, DataRowVersion version, object value);

        /// <summary>
        /// 执行语句并且无返回值。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <returns></returns>
        int ExecuteNonQuery(string command);

        /// <summary>
        /// 执行语句并且无返回值。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="parameters">参数组。</param>
        /// <returns></returns>
        int ExecuteNonQuery(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行语句并且无返回值。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        int ExecuteNonQuery(string command, object model);

        /// <summary>
        /// 执行并返回第一行第一列值。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <returns></returns>
        object ExecuteScalar(string command);

        /// <summary>
        /// 执行并返回第一行第一列值。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <returns></returns>
        T ExecuteScalar<T>(string command);

        /// <summary>
        /// 执行并返回第一行第一列值。
        /// </summary>
        /// <param name="commandText">命令。</param>
        /// <param name="parameters">参数组。</param>
        /// <returns></returns>
        object ExecuteScalar(string commandText, DbParameter[] parameters);

        /// <summary>
        /// 执行并返回第一行第一列值。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="commandText">命令。</param>
        /// <param name="parameters">参数组。</param>
        /// <returns></returns>
        T ExecuteScalar<T>(string commandText, DbParameter[] parameters);

        /// <summary>
        /// 执行并返回第一行第一列值。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        object ExecuteScalar(string command, object model);

        /// <summary>
        /// 执行并返回第一行第一列值。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        T ExecuteScalar<T>(string command, object model);

        /// <summary>
        /// 执行并返回匹配行。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <returns></returns>
        DataRow ExecuteDataRow(string command);

        /// <summary>
        /// 执行并返回匹配行。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <returns></returns>
        T ExecuteDataRow<T>(string command);

        /// <summary>
        /// 执行并返回匹配行。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="parameters">参数组。</param>
        /// <returns></returns>
        DataRow ExecuteDataRow(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行并返回匹配行。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <param name="parameters">参数组。</param>
        /// <returns></returns>
        T ExecuteDataRow<T>(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行并返回匹配行。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        DataRow ExecuteDataRow(string command, object model);

        /// <summary>
        /// 执行并返回匹配行。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        T ExecuteDataRow<T>(string command, object model);

        /// <summary>
        /// 执行并返回匹配表。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <returns></returns>
        DataTable ExecuteDataTable(string command);

        /// <summary>
        /// 执行并返回匹配表。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <returns></returns>
        IEnumerable<T> ExecuteDataTable<T>(string command);

        /// <summary>
        /// 执行并返回匹配表。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="parameters">参数组。</param>
        /// <returns></returns>
        DataTable ExecuteDataTable(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行并返回匹配表。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <param name="parameters">参数组。</param>
        /// <returns></returns>
        IEnumerable<T> ExecuteDataTable<T>(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行并返回匹配表。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        DataTable ExecuteDataTable(string command, object model);

        /// <summary>
        /// 执行并返回匹配表。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        IEnumerable<T> ExecuteDataTable<T>(string command, object model);

        /// <summary>
        /// 执行并返回数据读取。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="behavior">执行行为。</param>
        /// <returns></returns>
        DbDataReader ExecuteReader(string command, CommandBehavior behavior);

        /// <summary>
        /// 执行并返回数据读取。
        /// </summary>
        /// <param name="commandText">命令。</param>
        /// <param name="behavior">执行行为。</param>
        /// <param name="parameters">参数组。</param>
        /// <returns></returns>
        DbDataReader ExecuteReader(string commandText, CommandBehavior behavior, DbParameter[] parameters);

        /// <summary>
        /// 执行并返回数据读取。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="behavior">执行行为。</param>
        /// <param name="model">实体化对象。</param>
        /// <returns></returns>
        DbDataReader ExecuteReader(string command, CommandBehavior behavior, object model);

        /// <summary>
        /// 获取实体对象。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        /// <returns></returns>
        T Get<T>(object model, string tableName = null);

        /// <summary>
        /// 检测是否存在记录。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        /// <returns></returns>
        bool Contains<T>(object model, string tableName = null);
        
        /// <summary>
        /// 插入记录。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        void Insert<T>(T model, string tableName = null);

        /// <summary>
        /// 修改记录。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        /// <returns></returns>
        int Update<T>(object model, string tableName = null);
        
        /// <summary>
        /// 删除记录。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="model">实体化对象。</param>
        /// <param name="tableName">自定义表名称。</param>
        /// <returns></returns>
        int Delete<T>(object model, string tableName = null);

        /// <summary>
        /// 执行查询。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="queryModel">查询实体对象。</param>
        /// <param name="orderBy">排序名称。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">显示的字段组(SQLServer使用查询语法select中的display字段集，多个字段使用逗号分隔)。</param>
        /// <param name="top">查询显示的数量(默认0不生效，SQLServer使用select中的top，Oracle使用ROWNUM，Mysql使用limit)。</param>
        /// <param name="tableName">自定义的表名称。</param>
        /// <returns></returns>
        IEnumerable<T> Query<T>(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null);
        
        /// <summary>
        /// 执行查询分页。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="pageModel">分页实体对象。</param>
        /// <param name="orderBy">排序名称。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">显示的字段组</param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        IDbPage<T> Paging<T>(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null);

        /// <summary>
        /// 执行查询分页。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="pageModel">分页实体对象。</param>
        /// <param name="queryCommand">查询体命令。</param>
        /// <param name="orderBy">排序名称。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">显示的字段组</param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        IDbPage<T> Paging<T>(IDbPage pageModel, string queryCommand, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null);
    }
}
