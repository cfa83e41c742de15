/*
 * Implements a SQLite data context on top of DbContextBase. It builds SQL text with bracketed
 * table and column names and "@"-prefixed named parameters, runs it through the base class's
 * Execute methods, and hands the returned DataRow or DataTable to Mapper to become T or T[].
 * Column and primary-key information comes from the IDbTemplate that Template.Create returns for
 * T. Values come from the caller's model object, read by reflection through GetMembers, then
 * GetValue, then Convert, then CreateParameter. The only shared state is the static provider
 * factory, which is resolved by reflection the first time it is needed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Origin.Data
{
    public class SqliteContext : DbContextBase
    {
        /// <summary>
        /// All arguments go straight to the base constructor, and this class adds no instance state
        /// of its own.
        /// </summary>
        public SqliteContext(string name, string type, string connectionString, int commandTimeout, IDbMapper mapper, IDbTemplateFactory factory, IDbListener[] listeners) : base(name, type, connectionString, commandTimeout, mapper, factory, listeners)
        {

        }

        /// <summary>
        /// This field is static, so every SqliteContext instance shares the one factory once it has
        /// been resolved.
        /// </summary>
        private static DbProviderFactory dbProvider;
        public override DbProviderFactory DbProvider
        {
            get
            {
                // The factory is looked up only while the cached field is still null, so the
                // reflection cost is paid on first access.
                if (SqliteContext.dbProvider == null)
                {
                    Assembly.Load("System.Data.SQLite, Version=1.0.102.0, Culture=neutral, PublicKeyToken=db937bc2d44ff139");
                    // With throwOnError set to true, GetType throws instead of returning null if
                    // the SQLite factory type cannot be resolved. The lookup therefore fails at
                    // this point rather than at the GetField call.
                    Type type = System.Type.GetType("System.Data.SQLite.SQLiteFactory, System.Data.SQLite, Version=1.0.102.0, Culture=neutral, PublicKeyToken=db937bc2d44ff139", true);
                    FieldInfo field = type.GetField("Instance");
                    // Instance is a public static field on the factory type, so it is read with a
                    // null target object.
                    SqliteContext.dbProvider = (DbProviderFactory)field.GetValue(null);
                }
                return SqliteContext.dbProvider;
            }
        }

        public override string ParameterPrefix
        {
            get
            {
                return "@";
            }
        }

        /// <summary>
        /// When model is not null, every public instance property and field of model becomes a
        /// parameter named after the member, through GetParameters. The SQL text therefore has to
        /// use placeholders that match those member names. A null model sends null parameters to
        /// the base call.
        /// </summary>
        public override int ExecuteNonQuery(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            return base.ExecuteNonQuery(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// This follows the same model-to-parameter path as ExecuteNonQuery and returns the first
        /// column of the first row as the base class yields it.
        /// </summary>
        public override object ExecuteScalar(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            return base.ExecuteScalar(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// This is the typed form of the method above. Any conversion to T is done by the base
        /// ExecuteScalar&lt;T&gt;.
        /// </summary>
        public override T ExecuteScalar<T>(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            return base.ExecuteScalar<T>(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// The row is mapped to T by Mapper. When the query returns no row, the result is
        /// default(T), which is null for reference types and zero or empty for value types.
        /// </summary>
        public override T ExecuteDataRow<T>(string command)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            var drow = this.ExecuteDataRow(command);
            if (drow != null)
            {
                return (T)this.Mapper.Map(drow, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// This is the same as the overload above, except that the caller supplies ready-made
        /// DbParameter objects instead of a model.
        /// </summary>
        public override T ExecuteDataRow<T>(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            var drow = this.ExecuteDataRow(command, parameters);
            if (drow != null)
            {
                return (T)this.Mapper.Map(drow, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// The model's members become parameters, and the untyped DataRow from the base class is
        /// returned without mapping.
        /// </summary>
        public override DataRow ExecuteDataRow(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            return base.ExecuteDataRow(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// There is no command check here because the ExecuteDataRow(command, model) call on the
        /// next line does it. That call throws before any mapping takes place.
        /// </summary>
        public override T ExecuteDataRow<T>(string command, object model)
        {
            var row = this.ExecuteDataRow(command, model);
            if (row != null)
            {
                return (T)this.Mapper.Map(row, typeof(T));
            }
            return default(T);
        }

        public override IEnumerable<T> ExecuteDataTable<T>(string command)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Mapper is asked for an array type, for example Order[] when T is Order. The
            // resulting array is then exposed as IEnumerable<T>.
            return (IEnumerable<T>)this.Mapper.Map(this.ExecuteDataTable(command), typeof(T).MakeArrayType());
        }

        /// <summary>
        /// This mirrors the parameterless overload, but passes the caller's DbParameter array
        /// through to the table query.
        /// </summary>
        public override IEnumerable<T> ExecuteDataTable<T>(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            return (IEnumerable<T>)this.Mapper.Map(this.ExecuteDataTable(command, parameters), typeof(T).MakeArrayType());
        }

        /// <summary>
        /// The model's members become parameters, and the raw DataTable is returned without
        /// mapping.
        /// </summary>
        public override DataTable ExecuteDataTable(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            return base.ExecuteDataTable(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// This reuses ExecuteDataTable(command, model) and then maps the table to a T[] in the
        /// same way as the other typed overloads.
        /// </summary>
        public override IEnumerable<T> ExecuteDataTable<T>(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            return (IEnumerable<T>)this.Mapper.Map(this.ExecuteDataTable(command, model), typeof(T).MakeArrayType());
        }

        /// <summary>
        /// The reader is returned open, and the caller-supplied CommandBehavior decides how it
        /// behaves. Its lifetime belongs to the caller.
        /// </summary>
        public override DbDataReader ExecuteReader(string command, CommandBehavior behavior, object model)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            return base.ExecuteReader(command, behavior, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// Loads one row of T's table by primary key, with the key values read from model. Model
        /// can be any object whose public members are named like T's key members, matched
        /// case-insensitively. A null result means no row matched.
        /// </summary>
        public override T Get<T>(object model, string tableName = null)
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
            // Members are read from model's own runtime type, not from T. This lets an anonymous
            // object such as new { Id = 5 } supply the key.
            var members = this.GetMembers(model.GetType());
            // Only columns marked Primary take part, so a template without any primary columns
            // throws before any SQL is built.
            var primarys = template.GetColumns().Where(key => key.Primary).ToArray();
            if (primarys.Length == 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }
            List<DbParameter> parameters = new List<DbParameter>();
            // Starting the clause with "Where 1=1" lets every key condition be appended uniformly
            // with a leading "And".
            StringBuilder primaryBuilder = new StringBuilder("\r\n Where 1=1 ");
            StringBuilder orderBuilder = new StringBuilder();
            foreach (var item in primarys)
            {
                // Every primary key member of T must exist on model. A composite key with one
                // missing part throws rather than querying on a partial key.
                if (!members.ContainsKey(item.Member.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, item.Name));
                }
                var value = this.GetValue(members[item.Member.Name], model);
                // For a key column Id this appends "And [Id] =@Id". The parameter on the next
                // lines is created with the same name, Id.
                primaryBuilder.AppendFormat("\r\n And [{1}] ={0}{1}", this.ParameterPrefix, item.Name);
                orderBuilder.AppendFormat("{0},", item.Name);
                parameters.Add(CreateParameter(item.Name, this.Convert(item.Type), item.Length, value));
            }
            // Each key name was appended with a trailing comma, so the last comma is stripped. For
            // keys A and B, "A,B," becomes "A,B".
            if (orderBuilder.Length > 0 && orderBuilder[orderBuilder.Length - 1] == ',')
            {
                orderBuilder.Remove(orderBuilder.Length - 1, 1);
            }
            // The query is ordered by the key columns descending and limited to one row, so at
            // most one row is mapped even if the key values match several rows.
            string query = string.Format(" Select * From [{0}] {1} Order By {2} Desc Limit 1 ", tableName, primaryBuilder.ToString(), orderBuilder.ToString());
            var drow = base.ExecuteDataRow(query, parameters.ToArray());
            if (drow != null)
            {
                return (T)this.Mapper.Map(drow, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// Reports whether at least one row with model's primary key values exists. It builds the
        /// same key WHERE clause as Get and runs Count(*) instead of Select *.
        /// </summary>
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
            var members = this.GetMembers(model.GetType());
            var primarys = template.GetColumns().Where(key => key.Primary).ToArray();
            if (primarys.Length == 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }
            List<DbParameter> parameters = new List<DbParameter>();
            StringBuilder builder = new StringBuilder("\r\n Where 1=1 ");
            foreach (var item in primarys)
            {
                if (!members.ContainsKey(item.Member.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, item.Name));
                }
                var value = this.GetValue(members[item.Member.Name], model);
                builder.AppendFormat("\r\n And [{1}] = {0}{1}", this.ParameterPrefix, item.Name);
                parameters.Add(CreateParameter(item.Name, this.Convert(item.Type), item.Length, value));
            }
            string query = string.Format(" Select Count(*) From [{0}] {1} ", tableName, builder.ToString());
            // The scalar is turned into text and parsed as int. A count of 0 gives false, and any
            // positive count gives true.
            var count = int.Parse(base.ExecuteScalar(query, parameters.ToArray()).ToString());
            if (count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts every column that the template lists for T, including primary key columns, with
        /// values read from model through each column's own Member. Null member values are sent as
        /// DBNull by GetValue.
        /// </summary>
        public override void Insert<T>(T model, string tableName = null)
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
            var columns = template.GetColumns();
            List<DbParameter> parameters = new List<DbParameter>();
            StringBuilder builderInserted = new StringBuilder(), builderValues = new StringBuilder();
            foreach (var item in columns)
            {
                builderInserted.AppendFormat("\r\n [{0}],", item.Name);
                builderValues.AppendFormat("\r\n {0}{1},", this.ParameterPrefix, item.Name);
                // Unlike Get, Update and Delete, this reads item.Member directly from model,
                // because model is statically typed as T here.
                var value = this.GetValue(item.Member, model);
                parameters.Add(CreateParameter(item.Name, Convert(item.Type), item.Length, value));
            }
            // Both column and value lists end with a trailing comma, which is removed when the
            // list is non-empty. For columns Id and Name this yields "([Id], [Name]) Values (@Id,
            // @Name)" with line breaks between the items.
            string insert = string.Format(" Insert Into [{0}] \r\n({1}\r\n) \r\nValues \r\n({2}\r\n) ", tableName, builderInserted.Length > 0 ? builderInserted.Remove(builderInserted.Length - 1, 1).ToString() : "", builderValues.Length > 0 ? builderValues.Remove(builderValues.Length - 1, 1).ToString() : "");
            // An affected-row count below 1 is treated as failure and raises
            // InvalidOperationException instead of returning a count.
            if (base.ExecuteNonQuery(insert, parameters.ToArray()) < 1)
            {
                throw new InvalidOperationException(string.Format("未能成功将类型为{0}的数据插入数据库，返回受影响的行数小于1。", typeof(T).FullName));
            }
        }

        /// <summary>
        /// Updates the row that matches model's primary key values and returns the base
        /// ExecuteNonQuery result, the affected row count, so 0 means no row matched. Model may be
        /// any object with members named like T's members, matched case-insensitively.
        /// </summary>
        public override int Update<T>(object model, string tableName = null)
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
            var members = this.GetMembers(model.GetType());
            var primarys = template.GetColumns().Where(key => key.Primary).ToArray();
            if (primarys.Length == 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }
            // Non-primary columns are the candidates for the SET list, so key columns are never
            // rewritten.
            var columns = template.GetColumns().Where(key => !key.Primary).ToArray();
            List<DbParameter> paramPrimarys = new List<DbParameter>(), paramColumns = new List<DbParameter>();
            StringBuilder primaryBuilder = new StringBuilder("\r\n Where 1=1 ");
            StringBuilder columnBuilder = new StringBuilder();
            foreach (var item in primarys)
            {
                if (!members.ContainsKey(item.Member.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, item.Name));
                }
                var value = this.GetValue(members[item.Member.Name], model);
                primaryBuilder.AppendFormat("\r\n And [{1}] = {0}{1}", this.ParameterPrefix, item.Name);
                paramPrimarys.Add(CreateParameter(item.Name, Convert(item.Type), item.Length, value));
            }
            foreach (var item in columns)
            {
                // A non-key column is only updated when model has a member with that name. An
                // object with just Id and Name therefore changes only Name and leaves the other
                // columns untouched.
                if (members.ContainsKey(item.Member.Name))
                {
                    var value = this.GetValue(members[item.Member.Name], model);
                    if (value == null)
                    {
                        value = DBNull.Value;
                    }
                    // Each assignment has the form "[Name] = @Name," and the trailing comma is
                    // trimmed when the statement is assembled.
                    columnBuilder.AppendFormat("\r\n [{0}] = {1}{0},", item.Name, this.ParameterPrefix);
                    paramColumns.Add(CreateParameter(item.Name, Convert(item.Type), item.Length, value));
                }
            }
            // The statement comes out as "Update [table] Set [Name] = @Name ... Where 1=1 And [Id]
            // = @Id", with the key conditions appended after the SET list.
            string update = string.Format(" Update [{0}]\r\n Set {1} {2} ", tableName, columnBuilder.Length > 0 ? columnBuilder.Remove(columnBuilder.Length - 1, 1).ToString() : "", primaryBuilder);
            List<DbParameter> parameters = new List<DbParameter>();
            // The key parameters and column parameters have distinct names, because key columns
            // were excluded from the column list. Combining them therefore cannot produce
            // duplicate names.
            parameters.AddRange(paramPrimarys);
            parameters.AddRange(paramColumns);
            return base.ExecuteNonQuery(update, parameters.ToArray());
        }

        /// <summary>
        /// Deletes the rows that match model's primary key values and returns the base
        /// ExecuteNonQuery result, the affected row count. A missing key member on model throws
        /// before any SQL runs.
        /// </summary>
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
            var members = this.GetMembers(model.GetType());
            var primarys = template.GetColumns().Where(key => key.Primary).ToArray();
            if (primarys.Length == 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }
            List<DbParameter> parameters = new List<DbParameter>();
            StringBuilder builder = new StringBuilder("\r\n Where 1=1 ");
            foreach (var item in primarys)
            {
                if (!members.ContainsKey(item.Member.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, item.Name));
                }
                var value = this.GetValue(members[item.Member.Name], model);
                builder.AppendFormat("\r\n And [{1}] = {0}{1}", this.ParameterPrefix, item.Name);
                parameters.Add(CreateParameter(item.Name, Convert(item.Type), item.Length, value));
            }
            string del = string.Format(" Delete From [{0}] {1} ", tableName, builder.ToString());
            return base.ExecuteNonQuery(del, parameters.ToArray());
        }

        /// <summary>
        /// Selects rows of T's table filtered by queryModel. Only members that carry a
        /// QueryAttribute, map to a template column and hold a non-empty value become conditions.
        /// The orderBy, display and tableName strings are placed into the SQL text as given.
        /// </summary>
        public override IEnumerable<T> Query<T>(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null)
        {
            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // Passing true for ignoreEmpty means null, DBNull and blank-string members add no
            // condition. A query model with everything unset therefore returns the whole table, or
            // up to top rows when top is set.
            QueryCommand command = this.BuildQueryCommand(template, queryModel, true);
            // A null or whitespace display falls back to "*".
            string query = string.Format(" Select {0} From [{1}] {2} ", string.IsNullOrWhiteSpace(display) ? "*" : display, tableName, command.Command);
            if (!string.IsNullOrWhiteSpace(orderBy))
            {
                query = string.Format("{0}\r\n Order By {1} {2} ", query, orderBy, orderType == OrderType.Asc ? "Asc" : "Desc");
            }
            if (top.HasValue)
            {
                // With top = 10 the query gains "Limit 10". Without top, every matching row is
                // returned.
                query = string.Format("{0}\r\n Limit {1} ", query, top.Value);
            }
            var table = base.ExecuteDataTable(query, command.Parameters);
            // Whatever columns display selects are handed to Mapper as a table and mapped into a
            // T[].
            return (IEnumerable<T>)this.Mapper.Map(table, typeof(T[]));
        }

        /// <summary>
        /// 分页查询记录集
        /// </summary>
        /// <typeparam name="T">对应的集合类型</typeparam>
        /// <param name="pageModel">分页模型</param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="orderType">排序方式</param>
        /// <param name="display">显示的字段，*表示全部 字段之间用半角逗号隔开，需要指定表名则采用表名.字段名方式</param>
        /// <param name="tableName">表名，默认为T对应表名，该值最好不要采用视图名，除非采用join查询</param>
        /// <returns>查询结果</returns>
        public override IDbPage<T> Paging<T>(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null)
        {
            // Both the filter conditions and the page settings come from pageModel.
            // BuildQueryCommand turns its attributed members into WHERE conditions, and PageSize
            // and CurrentIndex drive Limit and Offset. CurrentIndex is 1-based, and both values
            // must be positive.
            if (pageModel == null)
            {
                throw new ArgumentNullException("pageModel");
            }
            if (string.IsNullOrWhiteSpace(orderBy))
            {
                throw new ArgumentNullException("orderBy");
            }
            if (pageModel.PageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("PageSize");
            }
            if (pageModel.CurrentIndex <= 0)
            {
                throw new ArgumentOutOfRangeException("CurrentIndex");
            }
            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // PageSize and CurrentIndex only become conditions if they carry a QueryAttribute and
            // match a template column, because BuildQueryCommand skips members that fail either
            // test.
            QueryCommand command = this.BuildQueryCommand(template, pageModel, true);
            string countQuery = string.Format(" Select Count(*) TotalRecord From [{0}]{1} ", tableName, command.Command);
            // The offset is (CurrentIndex - 1) * PageSize. For example, page 3 with PageSize 20
            // gives "Limit 20 Offset 40", and page 1 gives Offset 0.
            string dataQuery = string.Format(" Select {0} From [{1}]{2} Order By {3} {4} Limit {5} Offset {6}", string.IsNullOrWhiteSpace(display) ? "*" : display, tableName, command.Command, orderBy, orderType == OrderType.Asc ? "Asc" : "Desc", pageModel.PageSize, pageModel.CurrentIndex == 1 ? 0 : (pageModel.CurrentIndex - 1) * pageModel.PageSize);
            // The count query uses the same WHERE text and parameters as the data query, so the
            // total describes the filtered set rather than the whole table.
            var total = int.Parse(base.ExecuteScalar(countQuery, command.Parameters).ToString());
            var table = base.ExecuteDataTable(dataQuery, command.Parameters);
            // Total pages is the ceiling of total / PageSize. For 45 rows with PageSize 20, 45 %
            // 20 = 5, so the result is 2 + 1 = 3 pages. For exactly 40 rows it is 2 pages, and for
            // 0 rows it is 0 pages.
            return new DbPage<T>(pageModel.PageSize, pageModel.CurrentIndex, total % pageModel.PageSize == 0 ? total / pageModel.PageSize : total / pageModel.PageSize + 1, total, (IEnumerable<T>)this.Mapper.Map(table, typeof(T[])));
        }

        /// <summary>
        /// 分页查询记录集
        /// </summary>
        /// <typeparam name="T">对应的集合类型</typeparam>
        /// <param name="pageModel">分页模型</param>
        /// <param name="queryCommand">查询命令，一般形式为 Where 1=1 And Code=@Code </param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="orderType">排序方式</param>
        /// <param name="display">显示的字段，*表示全部 字段之间用半角逗号隔开，需要指定表名则采用表名.字段名方式</param>
        /// <param name="tableName">表名，默认为T对应表名，该值最好不要采用视图名，除非采用join查询</param>
        /// <returns>查询结果</returns>
        public override IDbPage<T> Paging<T>(IDbPage pageModel, string queryCommand, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", string tableName = null)
        {
            // The caller writes the WHERE text, for example " Where 1=1 And Code=@Code", and the
            // placeholders are bound from pageModel's own members. So pageModel must expose a
            // member named for each placeholder it uses.
            if (pageModel == null)
            {
                throw new ArgumentNullException("pageModel");
            }
            if (string.IsNullOrWhiteSpace(orderBy))
            {
                throw new ArgumentNullException("orderBy");
            }
            if (pageModel.PageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("PageSize");
            }
            if (pageModel.CurrentIndex <= 0)
            {
                throw new ArgumentOutOfRangeException("CurrentIndex");
            }
            IDbTemplate template = Template.Create(typeof(T));
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // Every public member of pageModel becomes a parameter, except those whose
            // ParameterName is exactly "PageSize" or "CurrentIndex". The paging values feed Limit
            // and Offset instead of the WHERE text.
            var parameters = GetParameters(pageModel).Where(key => key.ParameterName != "PageSize" && key.ParameterName != "CurrentIndex").ToArray();
            string countQuery = string.Format(" Select Count(*) TotalRecord From [{0}]{1} ", tableName, queryCommand);
            // The same offset arithmetic as the other Paging overload applies here. The
            // queryCommand text is inserted directly after the table name, so it must begin with a
            // space or a line break.
            string dataQuery = string.Format(" Select {0} From [{1}]{2} Order By {3} {4} Limit {5} Offset {6}", string.IsNullOrWhiteSpace(display) ? "*" : display, tableName, queryCommand, orderBy, orderType == OrderType.Asc ? "Asc" : "Desc", pageModel.PageSize, pageModel.CurrentIndex == 1 ? 0 : (pageModel.CurrentIndex - 1) * pageModel.PageSize);
            var total = int.Parse(base.ExecuteScalar(countQuery, parameters).ToString());
            var table = base.ExecuteDataTable(dataQuery, parameters);
            return new DbPage<T>(pageModel.PageSize, pageModel.CurrentIndex, total % pageModel.PageSize == 0 ? total / pageModel.PageSize : total / pageModel.PageSize + 1, total, (IEnumerable<T>)this.Mapper.Map(table, typeof(T[])));
        }

        /// <summary>
        /// Turns queryModel into a WHERE clause plus matching parameters, for use by Query and the
        /// first Paging overload. Each condition uses the template column's name in the SQL but the
        /// member's own name for the parameter, so both are needed to read or change a condition.
        /// </summary>
        protected virtual QueryCommand BuildQueryCommand(IDbTemplate template, object queryModel, bool ignoreEmpty)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            if (queryModel == null)
            {
                // A null query model yields a clause that matches every row and carries no
                // parameters.
                return new QueryCommand("\r\n Where 1=1 ", new DbParameter[0]);
            }
            // "Where 1=1" lets each condition below be appended as "And ...", including when there
            // are none.
            StringBuilder builder = new StringBuilder("\r\n Where 1=1 ");
            List<DbParameter> parameters = new List<DbParameter>();
            var members = GetMembers(queryModel.GetType());
            foreach (var member in members.Values)
            {
                // A member's ColumnAttribute, when present, redirects it to a differently named
                // column. Otherwise the member name itself is looked up in the template.
                var columnAttribute = (ColumnAttribute)member.GetCustomAttributes(false).FirstOrDefault(key => key.GetType().IsAssignableFrom(typeof(ColumnAttribute)));
                string columnName = columnAttribute == null ? member.Name : columnAttribute.ColumnName;
                // Members with no matching template column are skipped, so the query model can
                // hold extra members such as paging settings.
                var col = template.GetColumn(columnName);
                if (col == null)
                {
                    continue;
                }
                var value = GetValue(member, queryModel);
                // GetValue already turns null into DBNull.Value, so an unset member fails this
                // test and adds no condition. A string that is empty or only whitespace is skipped
                // in the same way.
                if (ignoreEmpty)
                {
                    if (value == null || value == DBNull.Value || (value.GetType() == typeof(string) && string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        continue;
                    }
                }
                // Only members marked with a QueryAttribute become conditions. A member that maps
                // to a column but has no attribute is ignored.
                var queryAttribute = (QueryAttribute)member.GetCustomAttributes(false).Where(key => key.GetType().IsAssignableFrom(typeof(QueryAttribute))).FirstOrDefault();
                if (queryAttribute == null)
                {
                    continue;
                }
                // Each case appends one "And" condition and one parameter. A QueryType value not
                // handled here adds nothing.
                switch (queryAttribute.Type)
                {
                    //值相等
                    case QueryType.Equal:
                        {
                            // For a member Code mapped to column CODE this appends "And [CODE] =
                            // @Code", and the parameter is named Code.
                            builder.AppendFormat("\r\n And [{0}] = {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length, value));
                            break;
                        }
                    case QueryType.NotEqual:
                        {
                            builder.AppendFormat("\r\n And [{0}] != {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length, value));
                            break;
                        }
                    case QueryType.Greater:
                        {
                            builder.AppendFormat("\r\n And [{0}] > {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length, value));
                            break;
                        }
                    case QueryType.GreaterOrEqual:
                        {
                            builder.AppendFormat("\r\n And [{0}] >= {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length, value));
                            break;
                        }
                    case QueryType.Less:
                        {
                            builder.AppendFormat("\r\n And [{0}] < {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length, value));
                            break;
                        }
                    case QueryType.LessOrEqual:
                        {
                            builder.AppendFormat("\r\n And [{0}] <= {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length, value));
                            break;
                        }
                    //值模糊
                    case QueryType.Like:
                        {
                            // The value is passed unchanged, so any % or _ wildcards must already
                            // be in the member's value.
                            builder.AppendFormat("\r\n And [{0}] Like {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length, value));
                            break;
                        }
                    case QueryType.FullLike:
                        {
                            builder.AppendFormat("\r\n And [{0}] Like {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            // The value is wrapped in % on both sides, and the declared length
                            // grows by 2. For example, "abc" on a column of length 10 becomes
                            // "%abc%" with length 12, which matches the value anywhere in the
                            // column.
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length + 2, string.Format("%{0}%", value.ToString())));
                            break;
                        }
                    case QueryType.LeftLike:
                        {
                            builder.AppendFormat("\r\n And [{0}] Like {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            // A leading % matches column values that end with the given text. The
                            // length grows by 1 to fit the added character.
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length + 1, string.Format("%{0}", value.ToString())));
                            break;
                        }
                    case QueryType.RightLike:
                        {
                            builder.AppendFormat("\r\n And [{0}] Like {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            // A trailing % matches column values that start with the given text.
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length + 1, string.Format("{0}%", value.ToString())));
                            break;
                        }
                    //反模糊
                    case QueryType.NotLike:
                        {
                            builder.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            // The value is sent as its string form without added wildcards, so the
                            // caller supplies any pattern characters.
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length, string.Format("{0}", value.ToString())));
                            break;
                        }
                    case QueryType.NotFullLike:
                        {
                            builder.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length + 2, string.Format("%{0}%", value.ToString())));
                            break;
                        }
                    case QueryType.NotLeftLike:
                        {
                            builder.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length + 1, string.Format("%{0}", value.ToString())));
                            break;
                        }
                    case QueryType.NotRightLike:
                        {
                            builder.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", col.Name, this.ParameterPrefix, member.Name);
                            parameters.Add(CreateParameter(member.Name, Convert(col.Type), col.Length + 1, string.Format("{0}%", value.ToString())));
                            break;
                        }
                }
            }
            // Parameters are listed in the same order as their conditions appear in the clause.
            return new QueryCommand(builder.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// Every public instance property and field of model becomes one parameter named after the
        /// member, with no column metadata involved. That is why the size argument is 0 and the
        /// DbType comes only from the member's declared CLR type.
        /// </summary>
        protected virtual DbParameter[] GetParameters(object model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            var members = this.GetMembers(model.GetType());
            List<DbParameter> parameters = new List<DbParameter>();
            foreach (var member in members.Values)
            {
                Type type = null;
                if (member is PropertyInfo)
                {
                    type = (member as PropertyInfo).PropertyType;
                }
                else if (member is FieldInfo)
                {
                    type = (member as FieldInfo).FieldType;
                }
                // A member that is neither a property nor a field would leave type null, and
                // Convert throws ArgumentNullException for a null type.
                parameters.Add(CreateParameter(member.Name, this.Convert(type), 0, this.GetValue(member, model)));
            }
            return parameters.ToArray();
        }

        /// <summary>
        /// Returns model members keyed by name, so callers can look up members by column or key
        /// name.
        /// </summary>
        protected virtual IDictionary<string, MemberInfo> GetMembers(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Lookups ignore case, so a key column named "ID" finds a model member named "Id".
            Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>(StringComparer.OrdinalIgnoreCase);
            PropertyInfo[] propertyinfos = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            FieldInfo[] fieldinfos = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            var memberinfos = new List<MemberInfo>();
            memberinfos.AddRange(propertyinfos);
            memberinfos.AddRange(fieldinfos);
            // Properties are added first and fields second. When a field's name equals a
            // property's name ignoring case, the field replaces the property in the dictionary.
            foreach (var item in memberinfos)
            {
                if (members.ContainsKey(item.Name))
                {
                    members.Remove(item.Name);
                }
                members.Add(item.Name, item);
            }
            return members;
        }

        /// <summary>
        /// Reads a property or field value by reflection. Any member that is not a PropertyInfo is
        /// cast to FieldInfo.
        /// </summary>
        public virtual object GetValue(MemberInfo member, object model)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            object value = null;
            if (member is PropertyInfo)
            {
                value = (member as PropertyInfo).GetValue(model, null);
            }
            else
            {
                value = (member as FieldInfo).GetValue(model);
            }
            // Null is replaced by DBNull.Value, so every caller receives a value that can be bound
            // as a database NULL. It also means later null checks on this result never see null.
            if (value == null)
            {
                value = DBNull.Value;
            }
            return value;
        }

        /// <summary>
        /// Maps a CLR type to the DbType given to CreateParameter. The nullable forms of the listed
        /// value types map to the same DbType as the plain types.
        /// </summary>
        protected virtual DbType Convert(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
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
                return DbType.DateTime;
            }
            // Only the exact string type is matched here. Other types fall through to the checks
            // below.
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
            // Any type not listed above, such as Guid, char or an enum, is bound as DbType.String.
            return DbType.String;
        }
    }
}
