/*
 * Implements a SQL Server data context on top of DbContextBase by supplying SqlClientFactory and
 * the "@" parameter prefix. It turns plain parameter-carrier objects into DbParameter arrays
 * before handing each command to the base class. It also generates bracket-quoted Select, Insert,
 * Update, Delete, Count and paging SQL from the column template that Template.Create returns for a
 * model type. Reflection over public instance properties and fields (GetMembers, GetValue)
 * supplies parameter names and values, and Convert picks each DbType. Query and the first Paging
 * overload share BuildQueryCommand, which turns QueryAttribute-marked members of a filter object
 * into a Where clause; DataRow and DataTable results go to Mapper.Map with T or T[] and are cast
 * back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
namespace Origin.Data
{
    /// <summary>
    /// 表示SqlServer上下文。
    /// </summary>
    public class SqlServerContext : DbContextBase
    {
        #region ==构造函数==
        /// <summary>
        /// 初始化SqlServer上下文。
        /// </summary>
        /// <param name="name">上下文的名称。</param>
        /// <param name="type">上下文的类型。</param>
        /// <param name="connectionString">数据库连接字符串。</param>
        /// <param name="commandTimeout">数据库操作最大限制时间。</param>
        /// <param name="mapper">数据映射器。</param>
        /// <param name="factory">数据库模板工厂。</param>
        /// <param name="listeners">数据监听结果器集合。</param>
        public SqlServerContext(string name, string type, string connectionString, int commandTimeout, IDbMapper mapper, IDbTemplateFactory factory, IDbListener[] listeners)
            : base(name, type, connectionString, commandTimeout, mapper, factory, listeners)
        {
        }
        #endregion
        #region ==属性==
        /// <summary>
        /// 获取数据库提供程序工厂。
        /// </summary>
        public override DbProviderFactory DbProvider
        {
            // Returns the shared SqlClientFactory singleton, so every call yields the same factory
            // instance.
            get { return SqlClientFactory.Instance; }
        }
        /// <summary>
        /// 获取数据库参数前缀。
        /// </summary>
        public override string ParameterPrefix
        {
            // Generated statements prepend this prefix to the parameter placeholder, so key column
            // Id becomes "@Id", while CreateParameter receives the bare name "Id".
            get { return "@"; }
        }
        #endregion
        #region ==公开方法==
        /// <summary>
        /// 执行指定的命令，并返回受影响的行数。
        /// </summary>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <param name="model">参数数据载体。</param>
        /// <returns>一个 int 值，指示操作所影响的行数。</returns>
        public override int ExecuteNonQuery(string command, object model)
        {
            // Blank or whitespace-only command text is rejected before any reflection over the
            // model takes place.
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // A null model sends null parameters to the base rather than an empty array. Otherwise
            // every public property and field of the model becomes a parameter named after the
            // member, whether or not the command references it. For example, new { Id = 5 } yields
            // one parameter Id with DbType Int32 and value 5.
            return base.ExecuteNonQuery(command, null == model ? null : GetParameters(model));
        }
        /// <summary>
        /// 返回结果集中的第一行第一列。忽略额外的列或行。
        /// </summary>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <param name="model">参数数据载体。</param>
        /// <returns>结果集中的第一行第一列。如果结果集为空则为空引用（在 Visual Basic 中为 Nothing）。</returns>
        public override object ExecuteScalar(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Uses the same model-to-parameters conversion as ExecuteNonQuery; the raw scalar is
            // returned without conversion.
            return base.ExecuteScalar(command, null == model ? null : GetParameters(model));
        }
        /// <summary>
        /// 返回结果集中的第一行的第一列转换成指定的类型。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <param name="model">参数数据载体。</param>
        /// <returns>结果集中的第一行的第一列转换成指定的类型。</returns>
        public override T ExecuteScalar<T>(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Only the parameter list is built here; conversion of the scalar to T is left to the
            // base generic overload.
            return base.ExecuteScalar<T>(command, null == model ? null : GetParameters(model));
        }
        /// <summary>
        /// 返回结果集中的第一行并转换成指定的类型。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="command">要执行的 SQL 语句。参数是完全限定的。</param>
        /// <returns>结果集中的第一行转换成指定的类型。</returns>
        public override T ExecuteDataRow<T>(string command)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            DataRow row = ExecuteDataRow(command);
            // An empty result returns default(T) without calling the mapper: null for reference
            // types, a zero-valued instance for value types.
            if (null == row) return default(T);
            // Mapper.Map returns object, so the cast throws InvalidCastException if the mapper
            // produces something that is not a T.
            return (T)Mapper.Map(row, typeof(T));
        }
        /// <summary>
        /// 返回结果集中的第一行并转换成指定的类型。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <param name="parameters">由 SQL 语句使用的参数数据。</param>
        /// <returns>结果集中的第一行转换成指定的类型。</returns>
        public override T ExecuteDataRow<T>(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            DataRow row = ExecuteDataRow(command, parameters);
            if (null == row) return default(T);
            // Same null-row and cast handling as the overload above, but with caller-built
            // DbParameter objects passed through unchanged.
            return (T)Mapper.Map(row, typeof(T));
        }
        /// <summary>
        /// 返回结果集中的第一行。
        /// </summary>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <param name="model">参数数据载体。</param>
        /// <returns>结果集中的第一行。</returns>
        public override DataRow ExecuteDataRow(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Parameters are built from the model with GetParameters, so placeholder names in the
            // command must match member names, compared with the prefix, e.g. @Name for a Name
            // property.
            return base.ExecuteDataRow(command, null == model ? null : GetParameters(model));
        }
        /// <summary>
        /// 返回结果集中的第一行并转换成指定的类型。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="command">要执行的 SQL 语句。参数是完全限定的。</param>
        /// <param name="model">参数数据载体。</param>
        /// <returns>结果集中的第一行转换成指定的类型。</returns>
        public override T ExecuteDataRow<T>(string command, object model)
        {
            // No command check is made here. ExecuteDataRow(command, model) binds to the
            // non-generic object overload above, which performs the check and converts the model
            // to parameters.
            DataRow row = ExecuteDataRow(command, model);
            if (null == row) return default(T);
            return (T)Mapper.Map(row, typeof(T));
        }
        /// <summary>
        /// 返回结果集中的第一张表并转换成指定的类集合型。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <returns>结果集中的第一张表转换后的指定的类集合型。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // MakeArrayType asks the mapper for an array built from every row of the table, e.g.
            // User[] for T = User. The array is then exposed as IEnumerable<T>.
            return (IEnumerable<T>)Mapper.Map(this.ExecuteDataTable(command), typeof(T).MakeArrayType());
        }
        /// <summary>
        /// 返回结果集中的第一张表并转换成指定的类集合型。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <param name="parameters">由 SQL 语句使用的参数数据。</param>
        /// <returns>结果集中的第一张表转换后的指定的类集合型。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Same array mapping as above, with caller-built parameters passed straight to the
            // table query.
            return (IEnumerable<T>)Mapper.Map(this.ExecuteDataTable(command, parameters), typeof(T).MakeArrayType());
        }
        /// <summary>
        /// 返回结果集中的第一张表。
        /// </summary>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <param name="model">参数数据载体。</param>
        /// <returns>结果集中的第一张表。</returns>
        public override DataTable ExecuteDataTable(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // A null model means the command runs with no parameters at all.
            return base.ExecuteDataTable(command, null == model ? null : GetParameters(model));
        }
        /// <summary>
        /// 返回结果集中的第一张表并转换成指定的类集合型。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="command">要执行的 SQL 语句。</param>
        /// <param name="model">参数数据载体。。</param>
        /// <returns>结果集中的第一张表转换后的指定的类集合型。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // The inner call binds to the non-generic object overload, so the command check runs a
            // second time there before the rows are mapped to T[].
            return (IEnumerable<T>)Mapper.Map(ExecuteDataTable(command, model), typeof(T).MakeArrayType());
        }
        /// <summary>
        /// 读取一行或多行数据。
        /// </summary>
        /// <param name="command">执行的SQL语句。</param>
        /// <param name="behavior">操作行为。</param>
        /// <param name="model">参数数据载体。</param>
        /// <returns>一个 DbDataReader 值，其中包含向其发送 CommandText 并使用 enumCommandBehavior 进行执行的结果。</returns>
        public override DbDataReader ExecuteReader(string command, CommandBehavior behavior, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // The reader is returned as produced by the base class; CommandBehavior is forwarded
            // unchanged.
            return base.ExecuteReader(command, behavior, null == model ? null : GetParameters(model));
        }
        /// <summary>
        /// 获取符合指定主键的数据行。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="model">主键数据载体。</param>
        /// <param name="tableName">数据表名。如果为空，则通过反射获取。</param>
        /// <returns>一个类型的实例。</returns>
        public override T Get<T>(object model, string tableName = null)
        {
            // The key carrier is an object rather than T, so a lightweight object holding only key
            // members is enough, e.g. Get<User>(new { Id = 3 }).
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // The template for T supplies both the default table name and the column list,
            // including which columns are Primary.
            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Members are looked up on the carrier's own type by case-insensitive name, so a
            // carrier member id matches a key member Id.
            IDictionary<string, MemberInfo> members = GetMembers(model.GetType());
            // Every Primary column takes part, so composite keys require every key member on the
            // carrier; a missing one throws InvalidOperationException before any SQL runs.
            IDbColumn[] keys = template.GetColumns().Where(key => key.Primary).ToArray();
            if (keys.Length == 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }

            List<DbParameter> parameters = new List<DbParameter>();
            // Starting with "Where 1=1" lets each key append an "And" condition uniformly, without
            // special-casing the first one.
            StringBuilder sb = new StringBuilder("\r\n Where 1=1 ");
            foreach (IDbColumn key in keys)
            {
                if (!members.ContainsKey(key.Member.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }
                object value = GetValue(members[key.Member.Name], model);
                // For key column Id this appends "\r\n And [Id] =@Id". The column name serves as
                // both the bracketed identifier and the parameter name.
                sb.AppendFormat("\r\n And [{1}] ={0}{1}", ParameterPrefix, key.Name);
                // The DbType comes from the column's declared type, not from the carrier member. A
                // null key value reaches the parameter as DBNull, and "= NULL" matches no row
                // under default ANSI_NULLS, so Get then returns default(T).
                parameters.Add(CreateParameter(key.Name, Convert(key.Type), key.Length, value));
            }

            // Top 1 returns at most one row even if the key columns are not unique in the table.
            // The table name is placed verbatim inside the brackets.
            string command = string.Format(" Select Top 1 * From [{0}] {1} ",
              tableName,
              sb.ToString());
            // Calls the base DbParameter[] overload directly, bypassing this class's object-model
            // overloads.
            DataRow row = base.ExecuteDataRow(command, parameters.ToArray());
            if (null == row)
            {
                return default(T);
            }
            // The row is mapped to T and cast, so the mapper must produce an instance assignable
            // to T.
            return (T)Mapper.Map(row, typeof(T));
        }
        /// <summary>
        /// 判断指定的类型是否已经存在。
        /// </summary>
        /// <typeparam name="T">指定的类型。</typeparam>
        /// <param name="model">主键数据载体。</param>
        /// <param name="tableName">数据表名。如果为空，则通过反射获取。</param>
        /// <returns>如果存在则返回true，否则返回false。</returns>
        public override bool Contains<T>(object model, string tableName = null)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Key lookup follows exactly the same rules as Get: case-insensitive member names on
            // the carrier's type, with every Primary column required.
            IDictionary<string, MemberInfo> members = GetMembers(model.GetType());
            IDbColumn[] keys = template.GetColumns().Where(key => key.Primary).ToArray();
            if (keys.Length == 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }

            List<DbParameter> parameters = new List<DbParameter>();
            StringBuilder sb = new StringBuilder("\r\n Where 1=1 ");
            foreach (IDbColumn key in keys)
            {
                if (!members.ContainsKey(key.Member.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }
                object value = GetValue(members[key.Member.Name], model);
                sb.AppendFormat("\r\n And [{1}] = {0}{1}", ParameterPrefix, key.Name);
                parameters.Add(CreateParameter(key.Name, Convert(key.Type), key.Length, value));
            }

            // Count(*) over the key conditions tells whether any matching row exists without
            // transferring row data.
            string command = string.Format(" Select Count(*) From [{0}] {1} ",
              tableName,
              sb.ToString());
            // The scalar is turned into a string and parsed back to int. Any count above zero
            // gives true, so two rows sharing the key give count 2 and still return true.
            int count = int.Parse(base.ExecuteScalar(command, parameters.ToArray()).ToString());
            return count > 0;
        }
        /// <summary>
        /// 将模型中的数据插入到数据源里。
        /// </summary>
        /// <typeparam name="T">数据模型的类型。</typeparam>
        /// <param name="model">数据模型实例。</param>
        /// <param name="tableName">数据表名。如果为空，则通过反射获取。</param>
        public override void Insert<T>(T model, string tableName = null)
        {
            if (null == model)
            {
                throw new ArgumentNullException("model");
            }

            // Unlike Get, the model here is typed T, so values are read through each column's own
            // Member rather than through a name lookup on the model's type.
            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Every template column is written, key columns included; no column is skipped.
            IDbColumn[] columns = template.GetColumns();
            List<DbParameter> parameters = new List<DbParameter>();
            StringBuilder fields = new StringBuilder();
            StringBuilder values = new StringBuilder();

            // Each column appends "[Name]," and "@Name," with a trailing comma, which is trimmed
            // once the loop ends.
            foreach (IDbColumn column in columns)
            {
                //[x],[x]
                fields.AppendFormat("\r\n [{0}],", column.Name);
                //@x,@x
                values.AppendFormat("\r\n {0}{1},", ParameterPrefix, column.Name);
                // Null member values become DBNull via GetValue, so nullable columns receive SQL
                // NULL.
                object value = this.GetValue(column.Member, model);
                parameters.Add(CreateParameter(column.Name, Convert(column.Type), column.Length, value));
            }
            // Remove(Length-1, 1) strips the last trailing comma from each list. For columns Id
            // and Name this gives "[Id], [Name]" and "@Id, @Name" (with line breaks); an empty
            // column list leaves both lists empty.
            string command = string.Format(" Insert Into [{0}] \r\n({1}\r\n) \r\nValues \r\n({2}\r\n) ",
                tableName,
                fields.Length > 0 ? fields.Remove(fields.Length - 1, 1).ToString() : "",
                values.Length > 0 ? values.Remove(values.Length - 1, 1).ToString() : "");
            // An affected-row count below one is treated as failure and raises
            // InvalidOperationException; any count of one or more is accepted.
            if (base.ExecuteNonQuery(command, parameters.ToArray()) < 1)
            {
                throw new InvalidOperationException(string.Format("未能成功将类型为{0}的数据插入数据库，返回受影响的行数小于1。", typeof(T).FullName));
            }
        }
        /// <summary>
        /// 通过指定的主键更新指定数据源的数据。
        /// </summary>
        /// <typeparam name="T">数据模型的类型。</typeparam>
        /// <param name="model">数据模型实例。</param>
        /// <param name="tableName">数据表名。如果为空，则通过反射获取。</param>
        /// <returns>受影响的行数。</returns>
        public override int Update<T>(object model, string tableName = null)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Update takes an object carrier rather than a T, so a partial object can target a
            // subset of columns.
            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Members come from the carrier's runtime type. Key columns must all be present there,
            // while non-key columns are optional.
            IDictionary<string, MemberInfo> members = GetMembers(model.GetType());
            IDbColumn[] keys = template.GetColumns().Where(key => key.Primary).ToArray();
            if (keys.Length == 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }

            // Non-key columns form the Set list. Key columns are never updated because the Primary
            // filter separates the two sets.
            IDbColumn[] columns = template.GetColumns().Where(key => !key.Primary).ToArray();
            List<DbParameter> keyParameters = new List<DbParameter>();
            List<DbParameter> columnParameters = new List<DbParameter>();
            StringBuilder keyValue = new StringBuilder("\r\n Where 1=1 ");
            StringBuilder values = new StringBuilder();

            foreach (IDbColumn key in keys)
            {
                if (!members.ContainsKey(key.Member.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }
                object value = GetValue(members[key.Member.Name], model);
                keyValue.AppendFormat("\r\n And [{1}] = {0}{1}", ParameterPrefix, key.Name);
                keyParameters.Add(CreateParameter(key.Name, Convert(key.Type), key.Length, value));
            }
            foreach (IDbColumn column in columns)
            {
                // Only non-key columns that exist on the carrier are set. For example, new { Id =
                // 1, Name = "a" } updates Name alone and leaves every other column untouched.
                if (members.ContainsKey(column.Member.Name))
                {
                    object value = GetValue(members[column.Member.Name], model);
                    if (null == value) value = DBNull.Value;
                    // Produces "\r\n [Name] = @Name," for each settable column; the last comma is
                    // trimmed when the statement is assembled.
                    values.AppendFormat("\r\n [{0}] = {1}{0},", column.Name, ParameterPrefix);
                    columnParameters.Add(CreateParameter(column.Name, Convert(column.Type), column.Length, value));
                }
            } string command = string.Format(" Update [{0}]\r\n Set {1} {2} ",
              tableName,
              values.Length > 0 ? values.Remove(values.Length - 1, 1).ToString() : "",
              keyValue.ToString());

            // Key parameters are added first, then Set parameters. Names cannot collide because
            // key and non-key columns are disjoint.
            List<DbParameter> parameters = new List<DbParameter>();
            parameters.AddRange(keyParameters);
            parameters.AddRange(columnParameters);
            // The affected-row count is returned as-is. Zero means no row matched the key, and,
            // unlike Insert, no exception is raised.
            return base.ExecuteNonQuery(command, parameters.ToArray());
        }
        /// <summary>
        /// 通过指定的主键删除指定数据源的数据。
        /// </summary>
        /// <typeparam name="T">数据模型的类型。</typeparam>
        /// <param name="model">数据模型实例。</param>
        /// <param name="tableName">数据表名。如果为空，则通过反射获取。</param>
        /// <returns>受影响的行数。</returns>
        public override int Delete<T>(object model, string tableName = null)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Key lookup follows the same rules as Get, so a carrier with only the key members is
            // sufficient.
            IDictionary<string, MemberInfo> members = GetMembers(model.GetType());
            IDbColumn[] keys = template.GetColumns().Where(key => key.Primary).ToArray();
            if (keys.Length == 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }

            List<DbParameter> parameters = new List<DbParameter>();
            StringBuilder sb = new StringBuilder("\r\n Where 1=1 ");
            foreach (IDbColumn key in keys)
            {
                if (!members.ContainsKey(key.Member.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }
                object value = GetValue(members[key.Member.Name], model);
                sb.AppendFormat("\r\n And [{1}] = {0}{1}", ParameterPrefix, key.Name);
                parameters.Add(CreateParameter(key.Name, Convert(key.Type), key.Length, value));
            }

            // Every row matching all key conditions is removed. With a non-unique key this can be
            // more than one row.
            string command = string.Format(" Delete From [{0}] {1} ",
              tableName,
              sb.ToString());

            // Returns the number of deleted rows, which is 0 when nothing matched.
            return base.ExecuteNonQuery(command, parameters.ToArray());
        }
        /// <summary>
        /// 查询记录集合。
        /// </summary>
        /// <typeparam name="T">要查询的数据实例。</typeparam>
        /// <param name="queryModel">查询条件数据实例。</param>
        /// <param name="orderBy">排序数据实例。</param>
        /// <param name="orderType">排序类型。</param>
        /// <param name="display">指定显示的字段。如果为null或*，则表示全部。</param>
        /// <param name="top">指定显示的数据条数。如果为null，则表示全部。</param>
        /// <param name="tableName">数据表名。如果为空，则通过反射获取。</param>
        /// <returns>数据集合。</returns>
        public override IEnumerable<T> Query<T>(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null)
        {
            // queryModel may be null; BuildQueryCommand then yields an unconditioned "Where 1=1",
            // and every row of the table is returned.
            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // ignoreEmpty is true, so filter members holding null, DBNull or whitespace strings
            // add no condition.
            QueryCommand qc = BuildQueryCommand(template, queryModel, true);
            // When top is null, the formatted null renders as an empty string. display, orderBy
            // and the table name are inserted verbatim. For example, top 10 with display "Id,Name"
            // gives " Select Top 10 Id,Name From [User] ...".
            string command = string.Format(" Select {0} {1} From [{2}] {3} ",
                          top == null ? null : string.Format("Top {0}", top.Value),
                          string.IsNullOrWhiteSpace(display) ? "*" : display,
                          tableName,
                          qc.Command);
            // Order By is appended only for a non-blank orderBy; otherwise the row order is
            // whatever the server returns.
            if (!string.IsNullOrWhiteSpace(orderBy))
            {
                command = string.Format("{0}\r\n Order By {1} {2} ",
                  command,
                  orderBy,
                  orderType == OrderType.Asc ? "Asc" : "Desc");
            }
            DataTable dt = base.ExecuteDataTable(command, qc.Parameters);
            // typeof(T[]) requests the same array mapping as MakeArrayType in the ExecuteDataTable
            // overloads.
            return (IEnumerable<T>)Mapper.Map(dt, typeof(T[]));
        }
        /// <summary>
        /// 查询分页页数据集合。
        /// </summary>
        /// <typeparam name="T">要查询的数据实例。</typeparam>
        /// <param name="pageModel">分页查询输入信息数据实例。</param>
        /// <param name="orderBy">排序数据实例。</param>
        /// <param name="orderType">排序类型。</param>
        /// <param name="display">指定显示的字段。如果为null或*，则表示全部。</param>
        /// <param name="tableName">数据表名。如果为空，则通过反射获取。</param>
        /// <returns>分页数据。</returns>
        public override IDbPage<T> Paging<T>(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null)
        {
            if (null == pageModel)
            {
                throw new ArgumentNullException("pageModel");
            }
            if (string.IsNullOrWhiteSpace(orderBy))
            {
                throw new ArgumentNullException("orderBy");
            }
            // PageSize must be positive, which also keeps the modulo and division for the page
            // count from dividing by zero.
            if (pageModel.PageSize <= 0)
            {
                throw new System.ArgumentOutOfRangeException("PageSize");
            }
            // CurrentIndex is 1-based; zero or negative values are rejected.
            if (pageModel.CurrentIndex <= 0)
            {
                throw new System.ArgumentOutOfRangeException("CurrentIndex");
            }

            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // The page model itself is the filter carrier. Its members count as conditions only if
            // they carry QueryAttribute and map to a template column, so PageSize and CurrentIndex
            // normally drop out.
            QueryCommand qc = BuildQueryCommand(template, pageModel, true);
            // The count uses the same Where clause and parameters as the page query, so
            // TotalRecord counts exactly the filtered rows.
            string scalarCommand = string.Format(" Select Count(*) TotalRecord From [{0}] {1} ", tableName, qc.Command);
            // Row_Number numbers the filtered rows from 1 in the given order, and the outer Where
            // keeps the range (start, end]. With PageSize 20, CurrentIndex 3 this gives
            // RowIndex>40 And RowIndex<=60, i.e. rows 41–60; CurrentIndex 1 gives rows 1–20. The
            // result also carries the extra RowIndex column.
            string command = string.Format(" Select * From (Select Row_Number() Over(Order By {0} {1}) As RowIndex,{2} From [{3}] {4} ) As Temp \r\n Where RowIndex>{5} And RowIndex<={6}",
               orderBy,
               orderType == OrderType.Asc ? "Asc" : "Desc",
               string.IsNullOrWhiteSpace(display) ? "*" : display,
               tableName,
               qc.Command,
               pageModel.CurrentIndex == 1 ? 0 : (pageModel.CurrentIndex - 1) * pageModel.PageSize,
               pageModel.CurrentIndex * pageModel.PageSize);

            // The count and the page rows come from two separate commands sharing one parameter
            // array.
            int recordCount = int.Parse(base.ExecuteScalar(scalarCommand, qc.Parameters).ToString());
            DataTable dt = base.ExecuteDataTable(command, qc.Parameters);
            // The page count is a ceiling division. For example, 45 records at 20 per page gives
            // 45%20=5, so 45/20+1 = 3 pages; 40 records gives 2 pages, and 0 records gives 0
            // pages.
            return new DbPage<T>(
              pageModel.PageSize,
              pageModel.CurrentIndex,
              recordCount % pageModel.PageSize == 0 ? recordCount / pageModel.PageSize : (recordCount / pageModel.PageSize) + 1,
              recordCount,
              (IEnumerable<T>)Mapper.Map(dt, typeof(T[])));
        }
        /// <summary>
        /// 查询分页页数据集合。
        /// </summary>
        /// <typeparam name="T">要查询的数据实例。</typeparam>
        /// <param name="pageModel">分页查询输入信息数据实例。</param>
        /// <param name="queryCommand">查询的SQL语句。</param>
        /// <param name="orderBy">排序数据实例。</param>
        /// <param name="orderType">排序类型。</param>
        /// <param name="display">指定显示的字段。如果为null或*，则表示全部。</param>
        /// <param name="tableName">数据表名。如果为空，则通过反射获取。</param>
        /// <returns>分页数据。</returns>
        public override IDbPage<T> Paging<T>(IDbPage pageModel, string queryCommand, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null)
        {
            if (null == pageModel)
            {
                throw new ArgumentNullException("pageModel");
            }
            if (string.IsNullOrWhiteSpace(orderBy))
            {
                throw new ArgumentNullException("orderBy");
            }
            if (pageModel.PageSize <= 0)
            {
                throw new System.ArgumentOutOfRangeException("PageSize");
            }
            if (pageModel.CurrentIndex <= 0)
            {
                throw new System.ArgumentOutOfRangeException("CurrentIndex");
            }

            // Here the template is consulted only for the default table name; the caller's SQL is
            // not checked against its columns.
            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Every public member of the page model becomes a candidate parameter. Members named
            // exactly PageSize or CurrentIndex are dropped, as are null members (DBNull via
            // GetValue) and blank strings. For example, Keyword="ab" with Status=null leaves only
            // Keyword.
            DbParameter[] parameters = GetParameters(pageModel)
                .Where(key => key.ParameterName != "PageSize"
                   && key.ParameterName != "CurrentIndex"
                   && key.Value != DBNull.Value
                   && !string.IsNullOrWhiteSpace(key.Value.ToString()))
                .ToArray();

            // queryCommand is placed verbatim after the table name in both statements, so it must
            // be a complete Where clause or empty, using the kept member names, e.g. " Where
            // [Name] Like @Keyword".
            string scalarCommand = string.Format(" Select Count(*) TotalRecord From [{0}] {1} ", tableName, queryCommand);
            // Row range and ordering follow the same Row_Number scheme as the other Paging
            // overload.
            string command = string.Format(" Select * From (Select Row_Number() Over(Order By {0} {1}) As RowIndex,{2} From [{3}] {4} ) As Temp \r\n Where RowIndex>{5} And RowIndex<={6}",
               orderBy,
               orderType == OrderType.Asc ? "Asc" : "Desc",
               string.IsNullOrWhiteSpace(display) ? "*" : display,
               tableName,
               queryCommand,
               pageModel.CurrentIndex == 1 ? 0 : (pageModel.CurrentIndex - 1) * pageModel.PageSize,
               pageModel.CurrentIndex * pageModel.PageSize);

            // Both commands receive the same filtered parameter array. Parameters the caller's SQL
            // does not reference are still sent.
            int recordCount = int.Parse(base.ExecuteScalar(scalarCommand, parameters).ToString());
            DataTable dt = base.ExecuteDataTable(command, parameters);
            // The page count uses the same ceiling division as the other overload.
            return new DbPage<T>(
              pageModel.PageSize,
              pageModel.CurrentIndex,
              recordCount % pageModel.PageSize == 0 ? recordCount / pageModel.PageSize : (recordCount / pageModel.PageSize) + 1,
              recordCount,
              (IEnumerable<T>)Mapper.Map(dt, typeof(T[])));
        }
        #endregion
        #region ==辅助方法==
        /// <summary>
        /// 创建查询命令文本与参数。
        /// </summary>
        /// <param name="template">要查询的数据实例的数据库模板。</param>
        /// <param name="queryModel">查询条件数据实例。</param>
        /// <param name="ignoreEmpty">是否忽略空值。</param>
        /// <returns>查询命令的组合对象。</returns>
        protected virtual QueryCommand BuildQueryCommand(IDbTemplate template, object queryModel, bool ignoreEmpty)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            // A null filter gives an empty parameter array rather than null, so callers can pass
            // the result straight to the base methods.
            if (null == queryModel)
            {
                return new QueryCommand("\r\n Where 1=1 ", new DbParameter[0]);
            }
            // The clause always starts with "\r\n Where 1=1 ", so it can follow the table name
            // whether or not any condition is added.
            StringBuilder sb = new StringBuilder("\r\n Where 1=1 ");
            List<DbParameter> parameters = new List<DbParameter>();
            IDictionary<string, MemberInfo> members = GetMembers(queryModel.GetType());
            foreach (MemberInfo member in members.Values)
            {
                // A ColumnAttribute on the filter member selects the template column by
                // ColumnName; otherwise the member's own name is used.
                ColumnAttribute column_attr = (ColumnAttribute)(member.GetCustomAttributes(false).FirstOrDefault(key => key.GetType().IsAssignableFrom(typeof(ColumnAttribute))));
                string name = null == column_attr ? member.Name : column_attr.ColumnName;
                // Filter members with no matching template column are skipped, so extra fields on
                // a filter object are ignored.
                IDbColumn column = template.GetColumn(name);
                if (null == column)
                {
                    continue;
                }
                object value = GetValue(member, queryModel);
                // With ignoreEmpty, null, DBNull and whitespace-only strings are skipped. Zero
                // numbers and false booleans are not empty, so they do produce conditions.
                if (ignoreEmpty && (null == value || DBNull.Value == value || (value.GetType() == typeof(string) && string.IsNullOrWhiteSpace(value.ToString()))))
                {
                    continue;
                }
                QueryAttribute attr = (QueryAttribute)member.GetCustomAttributes(false).Where(key => key.GetType().IsAssignableFrom(typeof(QueryAttribute))).FirstOrDefault();
                // A member that maps to a column but lacks QueryAttribute contributes nothing.
                if (null == attr)
                {
                    continue;

                }
                else
                {
                    if (attr.Type == QueryType.Equal)
                    {
                        // The column goes in brackets, but the parameter is named after the
                        // member. For example, member Title mapped to column title_text gives "And
                        // [title_text] = @Title".
                        sb.AppendFormat("\r\n And [{0}] = {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                    }
                    else if (attr.Type == QueryType.NotEqual)
                    {
                        sb.AppendFormat("\r\n And [{0}] != {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                    }
                    else if (attr.Type == QueryType.Greater)
                    {
                        sb.AppendFormat("\r\n And [{0}] > {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                    }
                    else if (attr.Type == QueryType.GreaterOrEqual)
                    {
                        sb.AppendFormat("\r\n And [{0}] >= {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                    }
                    else if (attr.Type == QueryType.Less)
                    {
                        sb.AppendFormat("\r\n And [{0}] < {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                    }
                    else if (attr.Type == QueryType.LessOrEqual)
                    {
                        sb.AppendFormat("\r\n And [{0}] <= {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                    }
                    else if (attr.Type == QueryType.Like)
                    {
                        // Like passes the value unchanged, so any wildcards must already be in it.
                        sb.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                    }
                    else if (attr.Type == QueryType.FullLike)
                    {
                        sb.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        // FullLike wraps the value as "%abc%" and declares Length+2 so both
                        // wildcards fit; a 50-length column gets 52.
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 2, string.Format("%{0}%", value.ToString())));
                    }
                    else if (attr.Type == QueryType.LeftLike)
                    {
                        sb.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        // LeftLike produces "%abc", matching values that end in abc; the single
                        // added wildcard is why the declared length grows by one.
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 1, string.Format("%{0}", value.ToString())));
                    }
                    else if (attr.Type == QueryType.RightLike)
                    {
                        sb.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        // RightLike produces "abc%", matching values that start with abc.
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 1, string.Format("{0}%", value.ToString())));
                    }
                    else if (attr.Type == QueryType.NotLike)
                    {
                        sb.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        // NotLike negates a plain Like with the value's string form and no added
                        // wildcards.
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, string.Format("{0}", value.ToString())));
                    }
                    else if (attr.Type == QueryType.NotFullLike)
                    {
                        sb.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        // The Not variants mirror the wildcard placement and length adjustments of
                        // FullLike, LeftLike and RightLike. A QueryType outside these branches
                        // adds no condition.
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 2, string.Format("%{0}%", value.ToString())));
                    }
                    else if (attr.Type == QueryType.NotLeftLike)
                    {
                        sb.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 1, string.Format("%{0}", value.ToString())));
                    }
                    else if (attr.Type == QueryType.NotRightLike)
                    {
                        sb.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                        parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 1, string.Format("{0}%", value.ToString())));
                    }
                }
            }
            // Each parameter name is unique per member because GetMembers returns one member per
            // case-insensitive name.
            return new QueryCommand(sb.ToString(), parameters.ToArray());
        }
        /// <summary>
        /// 从模型中获取与属性名称相应的数据库参数数组。
        /// </summary>
        /// <param name="model">数据载体。</param>
        /// <returns>数据库参数数组。</returns>
        protected virtual DbParameter[] GetParameters(object model)
        {
            if (null == model)
            {
                throw new ArgumentNullException("model");
            }
            // One parameter is produced per member, with no filtering of null or empty values;
            // those arrive as DBNull.
            IDictionary<string, MemberInfo> members = GetMembers(model.GetType());
            List<DbParameter> parameters = new List<DbParameter>();
            foreach (MemberInfo member in members.Values)
            {
                Type type = null;
                if (member is PropertyInfo)
                {
                    type = ((PropertyInfo)member).PropertyType;
                }
                else if (member is FieldInfo)
                {
                    type = ((FieldInfo)member).FieldType;
                }
                // The DbType comes from the declared member type, not the runtime value, so a null
                // int? member gives an Int32 parameter with DBNull. Length 0 is passed for every
                // member.
                parameters.Add(CreateParameter(member.Name, Convert(type), 0, GetValue(member, model)));
            }
            return parameters.ToArray();
        }
        /// <summary>
        /// 从类型中获取属性信息的字典。
        /// </summary>
        /// <param name="type">要获取的类型。</param>
        /// <returns>属性信息的字典。</returns>
        protected virtual IDictionary<string, MemberInfo> GetMembers(Type type)
        {
            if (null == type)
            {
                throw new ArgumentNullException("type");
            }
            // Keys are case-insensitive, so every lookup by column or member name ignores case.
            Dictionary<string, MemberInfo> dic = new Dictionary<string, MemberInfo>(StringComparer.OrdinalIgnoreCase);
            PropertyInfo[] props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            List<MemberInfo> members = new List<MemberInfo>();
            members.AddRange(props);
            members.AddRange(fields);
            // Properties are added before fields, and a later member whose name matches
            // case-insensitively replaces the earlier one. A public field id therefore wins over a
            // property Id.
            foreach (var member in members)
            {
                if (dic.ContainsKey(member.Name))
                {
                    dic.Remove(member.Name);
                }
                dic.Add(member.Name, member);
            }
            return dic;

        }
        /// <summary>
        /// 获取属性的当前值。
        /// </summary>
        /// <param name="member">类型的属性信息。</param>
        /// <param name="model">数据载体。</param>
        /// <returns>属性的当前值。</returns>
        public virtual object GetValue(MemberInfo member, object model)
        {
            if (null == member)
            {
                throw new ArgumentNullException("member");
            }
            if (null == model)
            {
                throw new ArgumentNullException("model");
            }
            object value = null;
            // Anything not a PropertyInfo is treated as a field. Another MemberInfo kind makes the
            // "as" cast yield null, and the call throws NullReferenceException.
            if (member is PropertyInfo)
            {
                value = (member as PropertyInfo).GetValue(model, null);
            }
            else
            {
                value = (member as FieldInfo).GetValue(model);
            }
            // Null is replaced with DBNull.Value, so this method never returns null and callers
            // can hand the result straight to a parameter.
            if (null == value)
            {
                value = DBNull.Value;
            }
            return value;
        }
        /// <summary>
        /// 将.net类型转换为数据库类型。
        /// </summary>
        /// <param name="type">要转换的类型。</param>
        /// <returns>数据库类型。</returns>
        protected virtual System.Data.DbType Convert(Type type)
        {
            if (null == type)
            {
                throw new ArgumentNullException("type");
            }
            // Each check accepts both the plain and the Nullable<T> form, so int and int? both map
            // to Int32.
            if (type == typeof(short) || type == typeof(short?))
            {
                return DbType.Int16;
            }
            if (type == typeof(int) || type == typeof(int?))
            {
                return DbType.Int32;
            }
            if (type == typeof(long) || type == typeof(long?))
            {
                return DbType.Int64;
            }
            if (type == typeof(float) || type == typeof(float?))
            {
                return DbType.Single;
            }
            if (type == typeof(double) || type == typeof(double?))
            {
                return DbType.Double;
            }
            if (type == typeof(decimal) || type == typeof(decimal?))
            {
                return DbType.Decimal;
            }
            if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                // DateTime maps to DateTime2, the SQL Server type with the wider date range and
                // finer precision.
                return DbType.DateTime2;
            }
            if (type == typeof(string))
            {
                return DbType.String;
            }
            if (type == typeof(byte) || type == typeof(byte?))
            {
                return DbType.Byte;
            }
            if (type == typeof(byte[]))
            {
                return DbType.Binary;
            }
            if (type == typeof(bool) || type == typeof(bool?))
            {
                return DbType.Boolean;
            }
            // Every unlisted type falls back to String, including Guid, char, TimeSpan, enums and
            // unsigned integers.
            return DbType.String;
        }
        #endregion
    }
}
