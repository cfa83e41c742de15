/*
 * Wraps one database connection together with a single lazily created command and data adapter
 * that every execute method reuses, so the command text, parameters and transaction are shared
 * state on that one command. Each execute method opens the connection if needed and loads the text
 * and parameters. When listeners are configured, it records the call in a package that is reported
 * at once for a standalone call, or held until Commit or Rollback inside an explicit transaction.
 * Model-based overloads, CRUD and paging are abstract, and disposal rolls back, releases resources
 * and clears the call-context entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.Remoting.Messaging;

namespace Origin.Data
{
    /// <summary>
    /// 数据库上下文操作抽象类。
    /// </summary>
    public abstract class DbContextBase : IDbContext
    {
        #region 字段

        /// <summary>
        /// 数据操作命令对象。
        /// </summary>
        private DbCommand command;

        /// <summary>
        /// 数据操作适配器对象。
        /// </summary>
        private DbDataAdapter adapter;

        /// <summary>
        /// 获取是否已释放数据库上下文对象。
        /// </summary>
        protected bool Disposed;

        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        protected DbContextBase() { }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        /// <param name="name">数据库名称。</param>
        /// <param name="type">数据库类型。</param>
        /// <param name="connectionString">数据库连接字符串。</param>
        /// <param name="commandTimeout">数据操作超时时间。</param>
        /// <param name="mapper">数据库对象映射提供器对象。</param>
        /// <param name="factory">数据库模板工厂对象。</param>
        /// <param name="listeners">数据操作监听对象。</param>
        public DbContextBase(string name, string type, string connectionString, int commandTimeout, IDbMapper mapper, IDbTemplateFactory factory, IDbListener[] listeners)
        {
            // Name, type and connection string must be non-blank, and mapper and factory must be
            // non-null; only listeners may be null, and null turns off all recording.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentNullException("type");
            }
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentNullException("connection");
            }
            if (mapper == null)
            {
                throw new ArgumentNullException("mapper");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            this.Name = name;
            this.Type = type;
            // DbProvider is an abstract member read here while the base constructor runs, before
            // any derived constructor body, so a derived implementation must not depend on fields
            // that its own constructor sets.
            this.Connection = this.DbProvider.CreateConnection();
            this.Connection.ConnectionString = connectionString;
            // This must run after Connection is assigned, because the setter writes through
            // Command, which creates the shared command from Connection on first access and would
            // return null without it.
            this.CommandTimeout = commandTimeout;
            this.Mapper = mapper;
            this.Template = factory;
            this.Listeners = listeners;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取数据库提供工厂对象。
        /// </summary>
        public abstract DbProviderFactory DbProvider { get; }

        /// <summary>
        /// 获取数据库参数名称前缀。
        /// </summary>
        public abstract string ParameterPrefix { get; }

        /// <summary>
        /// 获取或设置当前代表的数据库连接。
        /// </summary>
        protected virtual DbConnection Connection { get; set; }

        /// <summary>
        /// 获取当前代表的数据库命令。
        /// </summary>
        protected virtual DbCommand Command
        {
            get
            {
                // Without a connection there is no command, and everything that reads through this
                // property then sees null.
                if (Connection == null)
                {
                    return null;
                }
                // The command is created once and reused, so every execute call overwrites the
                // previous text and shares the same parameter collection and transaction.
                if (this.command == null)
                {
                    this.command = this.Connection.CreateCommand();
                    this.command.Connection = Connection;
                }
                return this.command;
            }
        }

        /// <summary>
        /// 获取当前代表的数据库适配器。
        /// </summary>
        protected virtual DbDataAdapter Adapter
        {
            get
            {
                // The connection check is only a guard; the adapter comes from the provider
                // factory, is created on first use and reused, and is given the shared command as
                // its select command before each fill.
                if (Connection == null)
                {
                    return null;
                }
                if (this.adapter == null)
                {
                    this.adapter = this.DbProvider.CreateDataAdapter();
                }
                return this.adapter;
            }
        }

        /// <summary>
        /// 获取或设置当前代表的数据库事务。
        /// </summary>
        protected virtual DbTransaction Transaction
        {
            get
            {
                // The transaction is stored on the shared command rather than in a field, so every
                // command run after Begin joins it, and null here means no transaction is active.
                return this.Command != null ? this.Command.Transaction : null;
            }
            set
            {
                this.Command.Transaction = value;
            }
        }

        /// <summary>
        /// 获取当前代表的数据库参数集合。
        /// </summary>
        protected virtual DbParameterCollection Parameters
        {
            get
            {
                // Parameters belong to the shared command, so each call's parameter array is added
                // to this one collection.
                return this.Command != null ? this.Command.Parameters : null;
            }
        }

        /// <summary>
        /// 获取或设置数据操作包对象。
        /// </summary>
        protected DbRecordTransaction Package { get; set; }

        /// <summary>
        /// 获取或设置数据库模板工厂对象。
        /// </summary>
        public IDbTemplateFactory Template { get; set; }

        /// <summary>
        /// 获取或设置数据库对象映射提供器。
        /// </summary>
        public IDbMapper Mapper { get; set; }

        /// <summary>
        /// 获取数据操作监听对象。
        /// </summary>
        public IDbListener[] Listeners { get; set; }

        /// <summary>
        /// 获取数据库名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取数据库类型。
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 获取数据操作超时时间。
        /// </summary>
        public int CommandTimeout
        {
            // The timeout lives on the shared command, so both reading and writing it create that
            // command if it does not exist yet.
            get { return this.Command.CommandTimeout; }
            set { this.Command.CommandTimeout = value; }
        }

        #endregion

        #region 方法

        #region 连接与事务

        /// <summary>
        /// 打开数据库连接。
        /// </summary>
        public virtual void Open()
        {
            // Open is skipped only when the connection is already open; any other state, including
            // broken, leads to Open.
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
        }

        /// <summary>
        /// 关闭数据库连接。
        /// </summary>
        public virtual void Close()
        {
            // Any state other than closed, including broken, leads to Close; a closed connection
            // is left as it is.
            if (this.Connection.State != ConnectionState.Closed)
            {
                this.Connection.Close();
            }
        }

        /// <summary>
        /// 以ReadCommitted级别开始数据库事务。
        /// </summary>
        public virtual void Begin()
        {
            this.Begin(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// 以指定级别开始数据库事务。
        /// </summary>
        /// <param name="level">事务级别。</param>
        /// <exception cref="System.InvalidOperationException">当前事务尚未关闭。</exception>
        public virtual void Begin(IsolationLevel level)
        {
            // Beginning a transaction opens the connection on demand, so callers need not call
            // Open first.
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
            // Only one transaction at a time is allowed per context; a second Begin is refused
            // rather than nested.
            if (this.Transaction != null)
            {
                throw new InvalidOperationException("当前事务尚未关闭，无法创建新事务。");
            }
            // Assigning the transaction to the shared command makes every later execution on this
            // context part of it until Commit or Rollback.
            this.Transaction = this.Connection.BeginTransaction(level);
            // A package exists only when listeners are present, and it is marked as explicit so
            // that execute calls add their records to it and hold back reporting until Commit or
            // Rollback reports it once.
            if (this.Listeners != null && this.Listeners.Length != 0)
            {
                this.Package = new DbRecordTransaction { DbName = this.Name, StartTime = DateTime.Now, ObviousTransaction = true, TransactionLevel = level };
            }
        }

        /// <summary>
        /// 提交数据库事务，提交失败时回滚事务。
        /// </summary>
        /// <exception cref="System.InvalidOperationException">没有需要提交的事务。</exception>
        public virtual void Commit()
        {
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
            // Committing without an earlier Begin throws instead of doing nothing, unlike
            // Rollback, which returns quietly.
            if (this.Transaction == null)
            {
                throw new InvalidOperationException("没有需要提交的事务。");
            }
            try
            {
                this.Transaction.Commit();
                // Clearing the command's transaction after a successful commit lets Begin start a
                // new one and keeps later commands out of the finished transaction.
                this.Transaction = null;
                if (this.Listeners != null && this.Listeners.Length != 0)
                {
                    // Package is the one that Begin created; its success flag and end time are set
                    // here and reported in the finally block.
                    this.Package.Success = true;
                    this.Package.EndTime = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // A rollback is attempted after a failed commit, and any error from it is
                    // discarded so that the commit exception is the one rethrown.
                    this.Transaction.Rollback();
                }
                catch { }
                // As after a successful commit, the finished transaction is cleared so that Begin
                // can start a new one.
                this.Transaction = null;
                if (this.Listeners != null && this.Listeners.Length != 0)
                {
                    this.Package.Success = false;
                    this.Package.Exception = ex;
                    this.Package.EndTime = DateTime.Now;
                }
                // A bare throw rethrows the commit exception with its original stack trace after
                // the package has recorded it.
                throw;
            }
            finally
            {
                if (this.Listeners != null && this.Listeners.Length != 0)
                {
                    // Listeners are called in array order after both success and failure; one that
                    // throws is skipped so the rest still run and the commit outcome is not
                    // replaced by a listener error.
                    foreach (IDbListener listener in this.Listeners)
                    {
                        try
                        {
                            listener.Handle(this, this.Package);
                        }
                        catch { }
                    }
                    // Clearing the package makes the next execute call start a new standalone
                    // package instead of adding to the finished transaction's package.
                    this.Package = null;
                }
            }
        }

        /// <summary>
        /// 回滚数据库事务。
        /// </summary>
        public virtual void Rollback()
        {
            // Rollback returns without error when there is no open connection or no active
            // transaction, so it can be called unconditionally in cleanup paths.
            if (this.Connection == null || this.Connection.State != ConnectionState.Open)
            {
                return;
            }
            if (this.Transaction == null)
            {
                return;
            }
            try
            {
                // Errors from the rollback are discarded, and the listener report below still
                // runs.
                this.Transaction.Rollback();
            }
            catch { }
            finally
            {
                // As in Commit, the finished transaction is cleared so that Begin can start a new one.
                this.Transaction = null;
                // A rolled-back transaction is always reported as unsuccessful with no exception
                // attached, and the package is then cleared as in Commit.
                if (this.Listeners != null && this.Listeners.Length != 0)
                {
                    this.Package.Success = false;
                    this.Package.EndTime = DateTime.Now;
                    foreach (IDbListener listener in this.Listeners)
                    {
                        try
                        {
                            listener.Handle(this, this.Package);
                        }
                        catch { }
                    }
                    this.Package = null;
                }
            }
        }

        #endregion

        #region CreateParameter

        /// <summary>
        /// 创建输入参数。
        /// </summary>
        /// <param name="name">参数名称（不含前缀）。</param>
        /// <param name="type">参数类型。</param>
        /// <param name="size">参数值的长度。</param>
        /// <param name="value">参数值。</param>
        /// <returns>返回创建的参数。</returns>
        public virtual DbParameter CreateParameter(string name, DbType type, int size, object value)
        {
            // Shorthand for an input parameter; it passes through the direction overload to the
            // full one.
            return this.CreateParameter(name, type, ParameterDirection.Input, size, value);
        }

        /// <summary>
        /// 创建参数。
        /// </summary>
        /// <param name="name">参数名称（不含前缀）。</param>
        /// <param name="type">参数类型。</param>
        /// <param name="direction">参数方向。</param>
        /// <param name="size">参数值的长度。</param>
        /// <param name="value">参数值。</param>
        /// <returns>返回创建的参数。</returns>
        public virtual DbParameter CreateParameter(string name, DbType type, ParameterDirection direction, int size, object value)
        {
            // Fills in the remaining settings: not nullable, no source column, no null mapping and
            // the default row version.
            return this.CreateParameter(name, type, direction, false, size, "", false, DataRowVersion.Default, value);
        }

        /// <summary>
        /// 创建参数。
        /// </summary>
        /// <param name="name">参数名称（不含前缀）。</param>
        /// <param name="type">参数类型。</param>
        /// <param name="direction">参数方向。</param>
        /// <param name="isNullable">参数是否可为空。</param>
        /// <param name="size">参数值的长度。</param>
        /// <param name="sourceColumn">源列名称。</param>
        /// <param name="sourceColumnNullMapping">源列是否可为空。</param>
        /// <param name="version">数据行版本。</param>
        /// <param name="value">参数值。</param>
        /// <returns>返回创建的参数。</returns>
        /// <exception cref="System.ArgumentNullException">参数name为null、空或者只有空格。</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">参数size小于0。</exception>
        public virtual DbParameter CreateParameter(string name, DbType type, ParameterDirection direction, bool isNullable, int size, string sourceColumn, bool sourceColumnNullMapping, DataRowVersion version, object value)
        {
            // A blank name is rejected before the prefix is added, so a parameter name made only
            // of the prefix cannot be produced.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("parameterName");
            }
            // A size of 0 is allowed and is passed straight to the provider parameter.
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            // The parameter comes from the same provider factory as the connection, so its
            // concrete type matches the commands it will be added to.
            DbParameter parameter = this.DbProvider.CreateParameter();
            parameter.DbType = type;
            parameter.Direction = direction;
            parameter.IsNullable = isNullable;
            // The provider prefix is prepended here, so callers pass bare names; with a prefix of
            // "@" and a name of "Id", the parameter is named "@Id".
            parameter.ParameterName = string.Format("{0}{1}", this.ParameterPrefix, name);
            parameter.Size = size;
            parameter.SourceColumn = sourceColumn;
            parameter.SourceColumnNullMapping = sourceColumnNullMapping;
            parameter.SourceVersion = version;
            // A null value becomes DBNull so the provider sends a database null; DbRecordParameter
            // turns it back into null when it records the parameter.
            parameter.Value = value ?? DBNull.Value;
            return parameter;
        }

        #endregion

        #region ExecuteNonQuery

        /// <summary>
        /// 执行无结果集的指定命令。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <returns>返回受影响的行数。</returns>
        public virtual int ExecuteNonQuery(string command)
        {
            // The cast makes the call bind explicitly to the DbParameter[] overload rather than
            // the abstract object-model one.
            return this.ExecuteNonQuery(command, (DbParameter[])null);
        }

        /// <summary>
        /// 执行无结果集的指定命令。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="parameters">参数列表。</param>
        /// <returns>返回受影响的行数。</returns>
        /// <exception cref="System.ArgumentNullException">command为null、空或者只有空格。</exception>
        public virtual int ExecuteNonQuery(string command, DbParameter[] parameters)
        {
            // Blank command text is rejected before the connection is touched.
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // The connection is opened on demand and left open afterwards; only Close or Dispose
            // closes it.
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
            // The shared command's text is replaced, so this call must finish before another call
            // on the same context starts.
            this.Command.CommandText = command;
            // The parameters of the previous call are cleared from the shared command, and those
            // given, if any, take their place.
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }
            // With no listeners the method skips recording entirely and executes at the bottom.
            if (this.Listeners != null && this.Listeners.Length != 0)
            {
                // Inside an explicit transaction the package from Begin is reused; otherwise a new
                // standalone package is created to hold just this call.
                if (this.Package == null)
                {
                    this.Package = new DbRecordTransaction { DbName = this.Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }
                // Parameter values are captured before execution, so the record shows what was
                // sent and not any output values the database writes back.
                DbRecord record = new DbRecord
                {
                    Type = "ExecuteNonQuery",
                    Command = command,
                    StartTime = DateTime.Now,
                    Parameters = parameters != null ? parameters.Select(key => new DbRecordParameter(key)).ToArray() : null
                };
                // The record joins the package before executing, so a failing command is still
                // listed when the package is reported.
                this.Package.Records.Add(record);
                try
                {
                    int result = this.Command.ExecuteNonQuery();
                    // The affected-row count becomes the update count; for example, an UPDATE that
                    // touches 3 rows adds 3 to the package's UpdateCount total.
                    record.UpdateCount = result;
                    record.QueryCount = 0;
                    record.Success = true;
                    record.EndTime = DateTime.Now;
                    // Each successful call sets the package's success flag to true, so inside an
                    // explicit transaction the flag shows the latest call until Commit or Rollback
                    // sets it.
                    this.Package.Success = true;
                    return result;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;
                    // The failure and its exception are stored on the package before the bare
                    // throw passes the exception to the caller unchanged.
                    this.Package.Success = false;
                    this.Package.Exception = ex;
                    throw;
                }
                finally
                {
                    // Only standalone packages are reported here, once per call whether it
                    // succeeded or failed; explicit ones wait for Commit or Rollback.
                    if (!this.Package.ObviousTransaction)
                    {
                        try
                        {
                            this.Package.EndTime = DateTime.Now;
                            // Each listener receives this context and the package; exceptions from
                            // a listener are swallowed so they never replace the command's own
                            // result or error.
                            foreach (IDbListener listener in this.Listeners)
                            {
                                try
                                {
                                    listener.Handle(this, this.Package);
                                }
                                catch { }
                            }
                        }
                        catch { }
                        // Clearing the package makes the next standalone call start its own.
                        this.Package = null;
                    }
                }
            }
            // This path is taken only without listeners: the command runs with no timing and no
            // record.
            return this.Command.ExecuteNonQuery();
        }

        #endregion

        #region ExecuteScalar

        /// <summary>
        /// 执行查询，并返回查询所返回的结果集中第一行的第一列。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <returns>如果没有该对象，则返回null。</returns>
        public virtual object ExecuteScalar(string command)
        {
            return this.ExecuteScalar(command, (DbParameter[])null);
        }

        /// <summary>
        /// 执行查询，并返回查询所返回的结果集中第一行的第一列。
        /// </summary>
        /// <typeparam name="T">要转换类型。</typeparam>
        /// <param name="command">数据库命令。</param>
        /// <returns>返回转换后的结果。</returns>
        public virtual T ExecuteScalar<T>(string command)
        {
            // Passes through the parameter overload, which converts the result to T.
            return this.ExecuteScalar<T>(command, (DbParameter[])null);
        }

        /// <summary>
        /// 执行查询，并返回查询所返回的结果集中第一行的第一列。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="parameters">参数列表。</param>
        /// <returns>如果没有该对象，则返回null。</returns>
        /// <exception cref="System.ArgumentNullException">command为null、空或者只有空格。</exception>
        public virtual object ExecuteScalar(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
            this.Command.CommandText = command;
            // As in ExecuteNonQuery, the parameters already on the shared command are cleared.
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }
            if (this.Listeners != null && this.Listeners.Length != 0)
            {
                if (this.Package == null)
                {
                    this.Package = new DbRecordTransaction { DbName = this.Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }
                DbRecord record = new DbRecord
                {
                    Type = "ExecuteScalar",
                    Command = command,
                    StartTime = DateTime.Now,
                    Parameters = parameters != null ? parameters.Select(key => new DbRecordParameter(key)).ToArray() : null
                };
                this.Package.Records.Add(record);
                try
                {
                    object result = this.Command.ExecuteScalar();
                    record.UpdateCount = 0;
                    // The query count is 1 when the scalar is not null and 0 when no row came
                    // back; a DBNull result still counts as 1 because it is not null.
                    record.QueryCount = result != null ? 1 : 0;
                    record.Success = true;
                    record.EndTime = DateTime.Now;
                    this.Package.Success = true;
                    return result;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;
                    this.Package.Success = false;
                    this.Package.Exception = ex;
                    throw;
                }
                finally
                {
                    // Reporting follows the same rule as ExecuteNonQuery: at once for a standalone
                    // package, deferred inside an explicit transaction.
                    if (!this.Package.ObviousTransaction)
                    {
                        this.Package.EndTime = DateTime.Now;
                        foreach (IDbListener listener in this.Listeners)
                        {
                            try
                            {
                                listener.Handle(this, this.Package);
                            }
                            catch { }
                        }
                        this.Package = null;
                    }
                }
            }
            return this.Command.ExecuteScalar();
        }

        /// <summary>
        /// 执行查询，并返回查询所返回的结果集中第一行的第一列。
        /// </summary>
        /// <typeparam name="T">要转换类型。</typeparam>
        /// <param name="command">数据库命令。</param>
        /// <param name="parameters">参数列表。</param>
        /// <returns>返回转换后的结果。</returns>
        public virtual T ExecuteScalar<T>(string command, DbParameter[] parameters)
        {
            // A database null (DBNull) and an empty result (null) become default(T); any other
            // value of another type is converted, e.g. SQLite's Int64 count to int.
            object value = this.ExecuteScalar(command, parameters);
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }
            return value is T ? (T)value : (T)System.Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        #endregion

        #region ExecuteDataRow

        /// <summary>
        /// 执行查询，并返回第一行。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <returns>返回第一行，如果没有，则返回null。</returns>
        public virtual DataRow ExecuteDataRow(string command)
        {
            return this.ExecuteDataRow(command, (DbParameter[])null);
        }

        /// <summary>
        /// 执行查询，并返回第一行。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="parameters">参数列表。</param>
        /// <returns>返回第一行，如果没有，则返回null。</returns>
        /// <exception cref="System.ArgumentNullException">command为null、空或者只有空格。</exception>
        public virtual DataRow ExecuteDataRow(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
            this.Command.CommandText = command;
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }
            if (this.Listeners != null && this.Listeners.Length != 0)
            {
                // Inside an explicit transaction this call's record joins those of earlier calls,
                // so the package totals add up across the whole transaction.
                if (this.Package == null)
                {
                    this.Package = new DbRecordTransaction { DbName = this.Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }
                DbRecord record = new DbRecord
                {
                    Type = "ExecuteDataRow",
                    Command = command,
                    StartTime = DateTime.Now,
                    Parameters = parameters != null ? parameters.Select(key => new DbRecordParameter(key)).ToArray() : null
                };
                this.Package.Records.Add(record);
                try
                {
                    // The whole result set is buffered into a new table through the shared
                    // adapter, which is pointed at the shared command first so it runs the text
                    // and parameters just set.
                    DataTable table = new DataTable();
                    this.Adapter.SelectCommand = this.Command;
                    this.Adapter.Fill(table);
                    record.UpdateCount = 0;
                    // The query count is the number of rows filled, not just the one returned; a
                    // query that yields 5 rows records 5.
                    record.QueryCount = table.Rows.Count;
                    record.Success = true;
                    record.EndTime = DateTime.Now;
                    this.Package.Success = true;
                    // Only the first row is returned, still attached to its table, or null when
                    // the result set is empty.
                    return table.Rows.Count > 0 ? table.Rows[0] : null;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;
                    this.Package.Success = false;
                    this.Package.Exception = ex;
                    throw;
                }
                finally
                {
                    // Reporting still happens when Fill throws, after the catch block has recorded
                    // the exception.
                    if (!this.Package.ObviousTransaction)
                    {
                        this.Package.EndTime = DateTime.Now;
                        foreach (IDbListener listener in this.Listeners)
                        {
                            try
                            {
                                listener.Handle(this, this.Package);
                            }
                            catch { }
                        }
                        this.Package = null;
                    }
                }
            }
            // The same fill as above, without recording.
            DataTable result = new DataTable();
            this.Adapter.SelectCommand = this.Command;
            this.Adapter.Fill(result);
            return result.Rows.Count > 0 ? result.Rows[0] : null;
        }

        #endregion

        #region ExecuteDataTable

        /// <summary>
        /// 执行查询，并返回多行结果集。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <returns>返回结果集。</returns>
        public virtual DataTable ExecuteDataTable(string command)
        {
            return this.ExecuteDataTable(command, (DbParameter[])null);
        }

        /// <summary>
        /// 执行查询，并返回多行结果集。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="parameters">参数列表。</param>
        /// <returns>返回结果集。</returns>
        /// <exception cref="System.ArgumentNullException">command为null、空或者只有空格。</exception>
        public virtual DataTable ExecuteDataTable(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
            this.Command.CommandText = command;
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }
            if (this.Listeners != null && this.Listeners.Length != 0)
            {
                if (this.Package == null)
                {
                    this.Package = new DbRecordTransaction { DbName = this.Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }
                DbRecord record = new DbRecord
                {
                    Type = "ExecuteDataTable",
                    Command = command,
                    StartTime = DateTime.Now,
                    Parameters = parameters != null ? parameters.Select(key => new DbRecordParameter(key)).ToArray() : null
                };
                this.Package.Records.Add(record);
                try
                {
                    DataTable table = new DataTable();
                    // The adapter is pointed at the shared command before each fill because it is
                    // created without one.
                    this.Adapter.SelectCommand = this.Command;
                    this.Adapter.Fill(table);
                    record.UpdateCount = 0;
                    // The query count is the row count of the filled table; an empty result
                    // records 0 and returns an empty table, not null.
                    record.QueryCount = table.Rows.Count;
                    record.Success = true;
                    record.EndTime = DateTime.Now;
                    this.Package.Success = true;
                    // A new table is made for each call, so the caller may keep it without later
                    // calls changing its rows.
                    return table;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;
                    this.Package.Success = false;
                    this.Package.Exception = ex;
                    throw;
                }
                finally
                {
                    if (!this.Package.ObviousTransaction)
                    {
                        this.Package.EndTime = DateTime.Now;
                        foreach (IDbListener listener in this.Listeners)
                        {
                            try
                            {
                                listener.Handle(this, this.Package);
                            }
                            catch { }
                        }
                        this.Package = null;
                    }
                }
            }
            DataTable result = new DataTable();
            this.Adapter.SelectCommand = this.Command;
            this.Adapter.Fill(result);
            return result;
        }

        #endregion

        #region ExecuteReader

        /// <summary>
        /// 执行查询，并返回数据库数据读取器。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="behavior">定义查询结果和对数据库的影响。</param>
        /// <returns>返回数据库读取器。</returns>
        public virtual DbDataReader ExecuteReader(string command, CommandBehavior behavior)
        {
            return this.ExecuteReader(command, behavior, (DbParameter[])null);
        }

        /// <summary>
        /// 执行查询，并返回数据库数据读取器。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="behavior">定义查询结果和对数据库的影响。</param>
        /// <param name="parameters">参数列表。</param>
        /// <returns>返回数据库读取器。</returns>
        /// <exception cref="System.ArgumentNullException">command为null、空或者只有空格。</exception>
        public virtual DbDataReader ExecuteReader(string command, CommandBehavior behavior, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
            this.Command.CommandText = command;
            // As in the other execute methods, the parameter collection is always cleared, so a
            // call without parameters never inherits those of the previous call.
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }
            if (this.Listeners != null && this.Listeners.Length != 0)
            {
                if (this.Package == null)
                {
                    this.Package = new DbRecordTransaction { DbName = this.Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }
                DbRecord record = new DbRecord
                {
                    Type = "ExecuteReader",
                    Command = command,
                    StartTime = DateTime.Now,
                    Parameters = parameters != null ? parameters.Select(key => new DbRecordParameter(key)).ToArray() : null
                };
                this.Package.Records.Add(record);
                try
                {
                    // The reader is returned open and the caller must close it; the behavior flags
                    // passed in decide, for example, whether closing it also closes the
                    // connection.
                    DbDataReader reader = this.Command.ExecuteReader(behavior);
                    record.UpdateCount = 0;
                    // No rows have been read when the record is completed, so the query count
                    // stays 0 and the timing covers only starting the query, not reading the rows.
                    record.QueryCount = 0;
                    record.Success = true;
                    record.EndTime = DateTime.Now;
                    this.Package.Success = true;
                    return reader;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;
                    this.Package.Success = false;
                    this.Package.Exception = ex;
                    throw;
                }
                finally
                {
                    if (!this.Package.ObviousTransaction)
                    {
                        // For a standalone package the report is sent before the caller reads any
                        // rows.
                        this.Package.EndTime = DateTime.Now;
                        foreach (IDbListener listener in this.Listeners)
                        {
                            try
                            {
                                listener.Handle(this, this.Package);
                            }
                            catch { }
                        }
                        this.Package = null;
                    }
                }
            }
            // Without listeners the reader is returned directly, and the caller must close it in
            // the same way.
            return this.Command.ExecuteReader(behavior);
        }

        #endregion

        #endregion

        #region 抽象函数实现

        #region ExecuteNonQuery

        /// <summary>
        /// 执行无结果集的指定命令（过程、脚本等）。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="model">填充参数的数据对象。</param>
        /// <returns>返回int类型结果。</returns>
        /// <exception cref="System.ArgumentNullException">sql参数为null、空或者只有空格。</exception>
        public abstract int ExecuteNonQuery(string command, object model);

        #endregion

        #region ExecuteScalar

        /// <summary>
        /// 执行查询，并返回查询所返回的结果集中第一行的第一列。忽略额外的列和行。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="model">填充参数的数据对象。</param>
        /// <returns>如果没有该对象，则返回null。</returns>
        public abstract object ExecuteScalar(string command, object model);

        /// <summary>
        /// 执行查询，并返回查询所返回的结果集中第一行的第一列。忽略额外的列和行。
        /// </summary>
        /// <typeparam name="T">要转换类型。</typeparam>
        /// <param name="command">数据库命令。</param>
        /// <param name="model">填充参数的数据对象。</param>
        /// <returns>如果没有该对象，则返回null。</returns>
        public abstract T ExecuteScalar<T>(string command, object model);

        #endregion

        #region ExecuteDataRow

        /// <summary>
        /// 执行查询，并返回行。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <returns>返回指定类型的行，如果没有，则返回null。</returns>
        /// <exception cref="System.ArgumentNullException">sql为null、空或者只有空格。</exception>
        public abstract T ExecuteDataRow<T>(string command);

        /// <summary>
        /// 执行查询，并返回行。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="parameters">参数列表集合。</param>
        /// <returns>返回指定类型的行，如果没有，则返回null。</returns>
        /// <exception cref="System.ArgumentNullException">sql为null、空或者只有空格。</exception>
        public abstract T ExecuteDataRow<T>(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回行。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="model">填充参数的数据对象。</param>
        /// <returns>返回指定类型的行，如果没有，则返回null。</returns>
        public abstract DataRow ExecuteDataRow(string command, object model);

        /// <summary>
        /// 执行查询，并返回行。
        /// </summary>
        /// <typeparam name="T">要转换类型。</typeparam>
        /// <param name="command">数据库命令。</param>
        /// <param name="model">填充参数的数据对象。</param>
        /// <returns>返回指定类型的行，如果没有，则返回null。</returns>
        public abstract T ExecuteDataRow<T>(string command, object model);

        #endregion

        #region ExecuteDataTable

        /// <summary>
        /// 执行查询，并返回多行结果集序列化的结果列表。
        /// </summary>
        /// <typeparam name="T">需要反序列化的类型。</typeparam>
        /// <param name="command">数据库命令。</param>
        /// <returns>返回结果列表。</returns>
        public abstract IEnumerable<T> ExecuteDataTable<T>(string command);

        /// <summary>
        /// 执行查询，并返回多行结果集序列化的结果列表。
        /// </summary>
        /// <typeparam name="T">需要反序列化的类型。</typeparam>
        /// <param name="command">数据库命令。</param>
        /// <param name="parameters">参数列表。</param>
        /// <returns>返回结果列表。</returns>
        public abstract IEnumerable<T> ExecuteDataTable<T>(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回多行结果集。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="model">填充参数的数据对象。</param>
        /// <returns>返回结果集。</returns>
        public abstract DataTable ExecuteDataTable(string command, object model);

        /// <summary>
        /// 执行查询，并返回多行结果集序列化的结果列表。
        /// </summary>
        /// <typeparam name="T">需要反序列化的类型。</typeparam>
        /// <param name="command">数据库命令。</param>
        /// <param name="model">填充参数的数据对象。</param>
        /// <returns>返回结果列表。</returns>
        public abstract IEnumerable<T> ExecuteDataTable<T>(string command, object model);

        #endregion

        #region ExecuteReader

        /// <summary>
        /// 执行查询，并返回数据库数据读取器。
        /// </summary>
        /// <param name="command">数据库命令。</param>
        /// <param name="behavior">定义查询结果和对数据库的影响。</param>
        /// <param name="model">填充参数的数据对象。</param>
        /// <returns>返回数据库读取器。</returns>
        public abstract DbDataReader ExecuteReader(string command, CommandBehavior behavior, object model);

        #endregion

        #region Get

        /// <summary>
        /// 获取指定类型的对象。使用数据对象进行检索。
        /// </summary>
        /// <typeparam name="T">要获取的对象类型。</typeparam>
        /// <param name="model">数据对象。</param>
        /// <param name="tableName">检索的数据库表名。</param>
        /// <returns>返回指定类型的对象，如果没有，则返回null。</returns>
        /// <exception cref="System.ArgumentNullException">对象model为null。</exception>
        /// <exception cref="System.InvalidOperationException">对象model上没有定义数据列。</exception>
        public abstract T Get<T>(object model, string tableName = null);

        /// <summary>
        /// 是否存在指定类型的对象。使用数据对象进行检索。
        /// </summary>
        /// <typeparam name="T">要检索的对象类型。</typeparam>
        /// <param name="model">数据对象。</param>
        /// <param name="tableName">检索的数据库表名。</param>
        /// <returns>返回一个值，如果存在则返回true，否则返回false。</returns>
        /// <exception cref="System.ArgumentNullException">对象model为null。</exception>
        /// <exception cref="System.InvalidOperationException">对象model上没有定义数据列。</exception>
        public abstract bool Contains<T>(object model, string tableName = null);

        #endregion

        #region Insert

        /// <summary>
        /// 插入指定类型的数据对象。
        /// </summary>
        /// <typeparam name="T">要插入的对象类型。</typeparam>
        /// <param name="model">数据对象。</param>
        /// <param name="tableName">插入的数据库表名。</param>
        /// <exception cref="System.ArgumentNullException">对象model为null。</exception>
        /// <exception cref="System.InvalidOperationException">对象model上没有定义数据列。</exception>
        public abstract void Insert<T>(T model, string tableName = null);

        #endregion

        #region Update

        /// <summary>
        /// 更新指定类型的数据对象。
        /// </summary>
        /// <typeparam name="T">要更新的对象类型。</typeparam>
        /// <param name="model">数据对象。</param>
        /// <param name="tableName">更新的数据库表名。</param>
        /// <exception cref="System.ArgumentNullException">对象model为null。</exception>
        /// <exception cref="System.InvalidOperationException">对象model上没有定义数据列。</exception>
        public abstract int Update<T>(object model, string tableName = null);

        #endregion

        #region Delete

        /// <summary>
        /// 删除指定类型的数据对象。
        /// </summary>
        /// <typeparam name="T">要删除的对象类型。</typeparam>
        /// <param name="model">数据对象。</param>
        /// <param name="tableName">删除的数据库表名。</param>
        /// <exception cref="System.ArgumentNullException">对象model为null。</exception>
        /// <exception cref="System.InvalidOperationException">对象model上没有定义数据列。</exception>
        public abstract int Delete<T>(object model, string tableName = null);

        #endregion

        #region Query

        /// <summary>
        /// 查询指定类型并且匹配数据对象条件的对象集合。
        /// </summary>
        /// <typeparam name="T">要查询的对象类型。</typeparam>
        /// <param name="queryModel">查询时的数据对象。</param>
        /// <param name="orderBy">排序的列名称。</param>
        /// <param name="orderType">排序的类型。</param>
        /// <param name="display">要显示在结果集中的列名称表达式，默认为*。</param>
        /// <param name="top">获取的行数。</param>
        /// <param name="tableName">查询的数据库表名。</param>
        /// <returns>返回查询到的结果列表，如果没有，则返回结果集为空的列表。</returns>
        /// <exception cref="System.ArgumentNullException">对象queryModel为null。</exception>
        /// <exception cref="System.InvalidOperationException">对象queryModel和RT上没有定义数据列。</exception>
        public abstract IEnumerable<T> Query<T>(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = default(int?), string tableName = null);

        #endregion

        #region Paging

        /// <summary>
        /// 查询指定类型的分页结果集。
        /// </summary>
        /// <typeparam name="T">需要查询的对象类型。</typeparam>
        /// <param name="pageModel">查询的分页信息模型。</param>
        /// <param name="orderBy">排序的列名称。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">要查询的对象列表达式，默认为*。</param>
        /// <param name="tableName">查询的数据库表名。</param>
        /// <returns>返回分页结果集，如果没有，则返回null。</returns>
        /// <exception cref="ArgumentNullException">orderBy为null、空或者只有空格。</exception>
        /// <exception cref="OutOfRangeException">pageModel的属性值错误。</exception>
        public abstract IDbPage<T> Paging<T>(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null);

        /// <summary>
        /// 查询指定类型的分页结果集。
        /// </summary>
        /// <typeparam name="T">需要查询的对象类型。</typeparam>
        /// <param name="pageModel">查询的分页信息模型。</param>
        /// <param name="queryCommand">查询命令。</param>
        /// <param name="orderBy">排序的列名称。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">要查询的对象列表达式，默认为*。</param>
        /// <param name="tableName">查询的数据库表名。</param>
        /// <returns>返回分页结果集，如果没有，则返回null。</returns>
        /// <exception cref="ArgumentNullException">orderBy或query为null、空或者只有空格。</exception>
        /// <exception cref="OutOfRangeException">pageModel的属性值错误。</exception>
        public abstract IDbPage<T> Paging<T>(IDbPage pageModel, string queryCommand, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null);

        #endregion

        #region IDisposable Pattern

        /// <summary>
        /// 释放数据库上下文占用的资源。
        /// </summary>
        public virtual void Dispose()
        {
            // Suppressing finalization after an explicit dispose keeps the finalizer from running
            // the cleanup a second time.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放数据库上下文占用的资源。
        /// </summary>
        /// <param name="disposing">如果是正常释放则为true；如果执行析构函数中的释放方法则为false。</param>
        protected virtual void Dispose(bool disposing)
        {
            // The lock and the Disposed flag make the cleanup run once even if Dispose and the
            // finalizer, or two callers, overlap; later calls return at once.
            lock (this)
            {
                if (this.Disposed)
                {
                    return;
                }
                try
                {
                    // An active transaction is rolled back only while the connection is still
                    // open, and any error is swallowed so the rest of the cleanup continues.
                    if (this.Transaction != null)
                    {
                        try
                        {
                            if (this.Connection != null && this.Connection.State == ConnectionState.Open)
                            {
                                this.Transaction.Rollback();
                                this.Transaction = null;
                            }
                        }
                        catch { }
                    }

                    // The private fields are read directly so that disposal does not create a
                    // command or adapter through the lazy properties just to release it.
                    if (this.adapter != null)
                    {
                        this.adapter.Dispose();
                    }

                    if (this.command != null)
                    {
                        this.command.Dispose();
                    }
                    // Errors from closing are ignored so that the call-context cleanup below still
                    // happens.
                    try
                    {
                        if (this.Connection != null)
                        {
                            this.Connection.Close();
                        }
                    }
                    catch { }

                    // If the call context holds a DbContext dictionary, the entry stored under
                    // this context's Name is removed, whichever instance it holds.
                    IDictionary<string, IDbContext> dictionary = CallContext.GetData("DbContext") as IDictionary<string, IDbContext>;
                    if (dictionary != null && dictionary.ContainsKey(this.Name))
                    {
                        dictionary.Remove(this.Name);
                    }

                    // References are dropped only on an explicit dispose; the finalizer path
                    // leaves them as they are.
                    if (disposing)
                    {
                        this.adapter = null;
                        this.command = null;
                        this.Connection = null;
                        this.Package = null;
                    }
                }
                catch { }
                // Disposed is set even when cleanup threw, because the outer catch swallows every
                // error, so a failed cleanup is never retried.
                Disposed = true;
            }
        }

        /// <summary>
        /// 数据上下文对象析构函数。
        /// </summary>
        ~DbContextBase()
        {
            // The finalizer runs the same cleanup with disposing set to false when Dispose was
            // never called.
            this.Dispose(false);
        }

        #endregion

        #endregion
    }
}
