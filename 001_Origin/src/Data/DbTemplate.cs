/*
 * Builds a reflected description of an entity type. The constructor requires a TableAttribute on
 * the type, takes the table name from it, and indexes the type's public instance properties as
 * columns by name, ignoring case. GetColumns and GetColumn then answer lookups from that
 * dictionary, which the code here fills once and does not change afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Origin.Threading;

namespace Origin.Data
{
#pragma warning disable 1591

	/// <summary>
	/// 表示数据表模版类
	/// </summary>
	public class DbTemplate : IDbTemplate
	{
		/// <summary>
		/// 初始化 Origin.Data.DbTemplate 类的新实例。
		/// </summary>
		/// <param name="type">表类型</param>
		public DbTemplate(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			// Only attributes declared on the type itself are checked, since inherit is false; any
			// subclass of TableAttribute counts, and the first match supplies the table name.
			TableAttribute attr = (TableAttribute)type.GetCustomAttributes(false).FirstOrDefault(key => typeof(TableAttribute).IsAssignableFrom(key.GetType()));

			if(attr == null)
			{
				throw new InvalidOperationException(string.Format("类型{0}找不到TableAttribute特性标记。", type.FullName));
			}

			this.Name = type.Name;
			this.TableName = attr.TableName;
			this.Type = type;
			// Column lookups ignore case, so GetColumn("name") finds a property named Name.
			this.Columns = new Dictionary<string, DbColumn>(StringComparer.OrdinalIgnoreCase);
			this.Synchro = new ReaderWriterLockSafe();

			// Declared and inherited public instance properties are both included, while static
			// and non-public ones are not.
			var properties = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

			foreach(var item in properties)
			{
				if (item.GetCustomAttributes(false).Any(key => typeof(IgnoreColumnAttribute).IsAssignableFrom(key.GetType())))
				{
					continue;
				}

				// When two properties share a name apart from case, such as Id and ID, or a
				// property hidden with new, the one met later replaces the earlier.
				if(this.Columns.ContainsKey(item.Name))
				{
					this.Columns.Remove(item.Name);
				}

				this.Columns.Add(item.Name, new DbColumn(item));
			}

			// Keeps every attribute declared directly on the type, not only the table attribute.
			this.Attributes = type.GetCustomAttributes(false).Select(key => (Attribute)key).ToArray();
		}

		/// <summary>
		/// 获取或设置同步器
		/// </summary>
		protected ReaderWriterLockSafe Synchro { get; set; }

		/// <summary>
		/// 获取表名
		/// </summary>
		public string Name { get; protected set; }

		/// <summary>
		/// 获取真实表名
		/// </summary>
		public string TableName { get; protected set; }

		/// <summary>
		/// 获取表对应的类型
		/// </summary>
		public Type Type { get; protected set; }

		/// <summary>
		/// 获取属性特征列表
		/// </summary>
		public Attribute[] Attributes { get; protected set; }

		/// <summary>
		/// 获取或设置列列表
		/// </summary>
		protected IDictionary<string, DbColumn> Columns { get; set; }

		/// <summary>
		/// 获取数据表所有列信息
		/// </summary>
		public virtual IDbColumn[] GetColumns()
		{
			// Each call returns a new array, so callers cannot alter the column dictionary through
			// it.
			return (from m in Columns.Values select m).ToArray();
		}

		/// <summary>
		/// 获取数据表指定列信息
		/// </summary>
		/// <param name="name">列名</param>
		public virtual IDbColumn GetColumn(string name)
		{
			if(string.IsNullOrWhiteSpace(name))
			{
				throw new ArgumentNullException("name");
			}

			// A missing column yields null rather than an exception, while a null or blank name
			// throws.
			if(Columns.ContainsKey(name))
			{
				return Columns[name];
			}

			return null;
		}
	}

#pragma warning restore 1591
}
