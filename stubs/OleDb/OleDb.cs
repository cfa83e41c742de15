// Stand-in for System.Data.OleDb with the Microsoft Jet (Access) provider, used off Windows where
// Mono's OleDb throws "OleDb is not implemented" and no Jet engine exists. Only the members that
// 002_SealSoftDog and 003_SealCreatePassword call. It hands on to Mono.Data.Sqlite:
//  - the ".mdb" named by "Data Source" in the connection string is a SQLite file ('\' read as '/');
//    Provider and "Jet OLEDB:Database Password" are ignored.
//  - a new database gets its tables from a schema file: when the .mdb does not exist yet and a file
//    with the same name and the extension ".sql" lies beside it (SealUseInfo.mdb -> SealUseInfo.sql),
//    the .mdb is created and the SQL of that file is run in it; with no such file Open fails like Jet
//    ("Could not find file").
//  - OLE DB / Jet rules kept: parameters bind by position (each '?' or '@name' is one placeholder,
//    names are not matched), "TOP n", "Delete * From", "int(x)", "SELECT ... INTO table" (creates the
//    table), [bracketed] names; date parameters (Date, DBDate, DBTimeStamp) take DateTime or text and
//    are stored as "yyyy-MM-dd HH:mm:ss" (DBDate keeps the day only), so they compare in order.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// OLE DB 数据类型（仅调用到的成员）
    /// </summary>
    public enum OleDbType
    {
        Integer = 3,
        Date = 7,
        Char = 129,
        DBDate = 133,
        DBTimeStamp = 135,
        VarChar = 200,
        VarWChar = 202
    }

    /// <summary>
    /// OLE DB 参数
    /// </summary>
    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            this.ParameterName = name;
            this.Value = value;
        }

        public OleDbParameter(string name, OleDbType dataType)
        {
            this.ParameterName = name;
            this.OleDbType = dataType;
            this.HasType = true;
        }

        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType)
        {
            this.Size = size;
        }

        public string ParameterName { get; set; }

        public OleDbType OleDbType { get; set; }

        public int Size { get; set; }

        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public object Value { get; set; }

        internal bool HasType { get; private set; }

        /// <summary>
        /// 按 OLE DB 的规则转换为 SQLite 的值
        /// </summary>
        internal object ToSqliteValue()
        {
            object value = this.Value;
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            bool isDate = this.HasType && (this.OleDbType == OleDbType.Date || this.OleDbType == OleDbType.DBDate || this.OleDbType == OleDbType.DBTimeStamp);
            if (isDate || value is DateTime)
            {
                DateTime date = value is DateTime ? (DateTime)value : DateTime.Parse(Convert.ToString(value), CultureInfo.CurrentCulture);
                if (this.HasType && this.OleDbType == OleDbType.DBDate)
                {
                    date = date.Date;
                }
                return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            return value;
        }
    }

    /// <summary>
    /// OLE DB 参数集合（按位置绑定）
    /// </summary>
    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
    }

    /// <summary>
    /// OLE DB 连接
    /// </summary>
    public sealed class OleDbConnection : IDisposable
    {
        private SqliteConnection inner;

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public ConnectionState State
        {
            get { return this.inner == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        internal SqliteConnection Inner
        {
            get
            {
                if (this.inner == null)
                {
                    throw new InvalidOperationException("ExecuteNonQuery requires an open and available Connection. The connection's current state is closed.");
                }
                return this.inner;
            }
        }

        public void Open()
        {
            if (this.inner != null)
            {
                throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            }
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = this.ConnectionString ?? string.Empty;
            object source;
            if (!builder.TryGetValue("Data Source", out source) || string.IsNullOrWhiteSpace(Convert.ToString(source)))
            {
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            }
            string path = Convert.ToString(source).Replace('\\', '/');
            string schema = Path.ChangeExtension(path, ".sql");
            bool create = !File.Exists(path);
            if (create && !File.Exists(schema))
            {
                throw new InvalidOperationException(string.Format("Could not find file '{0}'.", path));
            }
            SqliteConnection conn = new SqliteConnection("Data Source=" + path + ";Version=3");
            conn.Open();
            if (create)
            {
                using (SqliteCommand comm = new SqliteCommand(File.ReadAllText(schema, Encoding.UTF8), conn))
                {
                    comm.ExecuteNonQuery();
                }
            }
            this.inner = conn;
        }

        public void Close()
        {
            if (this.inner != null)
            {
                this.inner.Dispose();
                this.inner = null;
            }
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(this.Inner.BeginTransaction());
        }

        public void Dispose()
        {
            this.Close();
        }
    }

    /// <summary>
    /// OLE DB 事务
    /// </summary>
    public sealed class OleDbTransaction : IDisposable
    {
        internal OleDbTransaction(SqliteTransaction inner)
        {
            this.Inner = inner;
        }

        internal SqliteTransaction Inner { get; private set; }

        public void Commit()
        {
            this.Inner.Commit();
        }

        public void Rollback()
        {
            this.Inner.Rollback();
        }

        public void Dispose()
        {
            this.Inner.Dispose();
        }
    }

    /// <summary>
    /// OLE DB 命令
    /// </summary>
    public sealed class OleDbCommand : IDisposable
    {
        public OleDbCommand()
        {
            this.Parameters = new OleDbParameterCollection();
        }

        public OleDbConnection Connection { get; set; }

        public OleDbTransaction Transaction { get; set; }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand comm = this.ToSqlite())
            {
                return comm.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 译为 SQLite 命令：Jet 语法改写，参数按位置绑定
        /// </summary>
        internal SqliteCommand ToSqlite()
        {
            if (this.Connection == null)
            {
                throw new InvalidOperationException("ExecuteNonQuery: Connection property has not been initialized.");
            }
            int count;
            string sql = JetSql.Translate(this.CommandText, out count);
            if (this.Parameters.Count < count)
            {
                throw new InvalidOperationException("No value given for one or more required parameters.");
            }
            SqliteCommand comm = new SqliteCommand(sql, this.Connection.Inner);
            if (this.Transaction != null)
            {
                comm.Transaction = this.Transaction.Inner;
            }
            for (int i = 0; i < count; i++)
            {
                comm.Parameters.Add(new SqliteParameter("@p" + i, this.Parameters[i].ToSqliteValue()));
            }
            return comm;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// OLE DB 数据适配器
    /// </summary>
    public sealed class OleDbDataAdapter : IDisposable
    {
        private readonly OleDbCommand command;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.command = selectCommand;
        }

        public int Fill(DataTable dataTable)
        {
            using (SqliteCommand comm = this.command.ToSqlite())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(comm))
            {
                return adapter.Fill(dataTable);
            }
        }

        public int Fill(DataSet dataSet)
        {
            using (SqliteCommand comm = this.command.ToSqlite())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(comm))
            {
                return adapter.Fill(dataSet);
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Jet SQL 改写为 SQLite SQL
    /// </summary>
    internal static class JetSql
    {
        private static readonly Regex Literal = new Regex("'(?:[^']|'')*'");
        private static readonly Regex Placeholder = new Regex(@"\?|@\w+");
        private static readonly Regex DeleteAll = new Regex(@"^\s*delete\s+\*\s+from\b", RegexOptions.IgnoreCase);
        private static readonly Regex IntCall = new Regex(@"\bint\s*\(([^()]*)\)", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"^\s*select\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase);
        private static readonly Regex SelectInto = new Regex(@"^\s*select\s+(.*?)\s+into\s+(\[[^\]]+\]|\w+)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public static string Translate(string sql, out int parameterCount)
        {
            List<string> literals = new List<string>();
            string text = Literal.Replace(sql, m => { literals.Add(m.Value); return "\u0001" + (literals.Count - 1) + "\u0002"; });
            int count = 0;
            text = Placeholder.Replace(text, m => "@p" + count++);
            text = DeleteAll.Replace(text, "DELETE FROM");
            text = IntCall.Replace(text, "CAST($1 AS INTEGER)");
            Match top = Top.Match(text);
            if (top.Success)
            {
                text = "SELECT " + text.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
            }
            text = SelectInto.Replace(text, "CREATE TABLE $2 AS SELECT $1$3");
            parameterCount = count;
            return Regex.Replace(text, "\u0001(\\d+)\u0002", m => literals[int.Parse(m.Groups[1].Value)]);
        }
    }
}
