/*
 * Caches one DbTemplate per entity type. Create returns the cached template when present and
 * otherwise builds and stores a new one, holding the upgradeable read lock for the lookup and
 * taking the write lock only for construction and insertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Origin.Threading;

namespace Origin.Data
{
#pragma warning disable 1591

	/// <summary>
	/// 表示数据表模版工厂类
	/// </summary>
	public class DbTemplateFactory : IDbTemplateFactory
	{
		/// <summary>
		/// 初始化 Origin.Data.DbTemplateFactory 类的新实例。
		/// </summary>
		public DbTemplateFactory()
		{
			this.Templates = new Dictionary<Type, IDbTemplate>();
			this.Synchro = new ReaderWriterLockSafe();
		}

		/// <summary>
		/// 获取或设置模板列表
		/// </summary>
		protected IDictionary<Type, IDbTemplate> Templates { get; set; }

		/// <summary>
		/// 获取或设置同步器
		/// </summary>
		protected ReaderWriterLockSafe Synchro { get; set; }

		/// <summary>
		/// 创建数据表模版
		/// </summary>
		/// <param name="type">表类型</param>
		public virtual IDbTemplate Create(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			this.Synchro.EnterUpgradeableReadLock();

			try
			{
				if(this.Templates.ContainsKey(type))
				{
					return this.Templates[type];
				}

				// The attribute check runs before the write lock is taken, so a type lacking
				// TableAttribute throws, is never cached, and throws again on every later call.
				if(type.GetCustomAttributes(false).FirstOrDefault(key => typeof(TableAttribute).IsAssignableFrom(key.GetType())) == null)
				{
					throw new InvalidOperationException(string.Format("类型{0}找不到TableAttribute特性标记。", type.FullName));
				}

				this.Synchro.EnterWriteLock();

				try
				{
					// The reflection in the DbTemplate constructor runs only on the first request
					// for each type.
					var model = new DbTemplate(type);

					this.Templates.Add(type, model);

					return model;
				}
				finally
				{
					this.Synchro.ExitWriteLock();
				}

			}
			finally
			{
				// The finally blocks release the write lock before the upgradeable lock, on
				// exceptions as well.
				this.Synchro.ExitUpgradeableReadLock();
			}
		}

	}

#pragma warning restore 1591
}
