/*
 * Turns database configuration entries into context instances. It normalizes the entries, indexes
 * them by name and creates each entry's listeners once. On request it creates the configured
 * provider type through reflection and passes it the shared mapper, the template factory and that
 * entry's listeners. The parameterless constructor reads everything from the configuration
 * provider returned by Reversing.Create; without a data section it uses the default mapper, the
 * default template factory and no entries. The other constructors take the entries and
 * collaborators directly, and every lookup by name ignores case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Origin.Config;

namespace Origin.Data
{
    /// <summary>
    /// 数据库提供器工厂类。
    /// </summary>
    public class DbContextFacotry : IDbContextFacotry
    {
        #region 构造函数

        /// <summary>
        /// 初始化类的新实例，
        /// </summary>
        public DbContextFacotry()
        {
            // Without a Data section the factory still works but holds no entries, so Create by
            // name always throws.
            if (Reversing.Create<IConfigProvider>().Contains("Data"))
            {
                IConfigProvider configurator = Reversing.Create<IConfigProvider>();
                if (configurator.Contains("Data.Mapper"))
                {
                    // Type names are resolved with Type.GetType, which throws if the type is
                    // missing and ignores case, and the type must have a parameterless
                    // constructor.
                    this.SetMapper((IDbMapper)Activator.CreateInstance(Type.GetType(configurator.GetValue("Data.Mapper"), true, true)));
                }
                else
                {
                    this.SetMapper(new DbMapper());
                }

                if (configurator.Contains("Data.Template"))
                {
                    this.SetTemplate((IDbTemplateFactory)Activator.CreateInstance(Type.GetType(configurator.GetValue("Data.Template"), true, true)));
                }
                else
                {
                    this.SetTemplate(new DbTemplateFactory());
                }

                this.Initialize(configurator.GetConfig<DbConfig[]>("Data"));
            }
            else
            {
                this.SetMapper(new DbMapper());
                this.SetTemplate(new DbTemplateFactory());
                this.Initialize(new DbConfig[0]);
            }
        }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        /// <param name="configs">数据库连接信息的配置列表。</param>
        public DbContextFacotry(DbConfig[] configs)
            : this(configs, new DbMapper(), new DbTemplateFactory())
        { }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        /// <param name="configs">数据库连接信息的配置列表。</param>
        /// <exception cref="System.ArgumentNullException">参数configs为null。</exception>
        public DbContextFacotry(DbConfig[] configs, IDbMapper mapper, IDbTemplateFactory factory)
        {
            // Initialize accepts a null array, but this constructor requires all three arguments.
            if (configs == null)
            {
                throw new ArgumentNullException("configs");
            }
            if (mapper == null)
            {
                throw new ArgumentNullException("mapper");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            this.SetMapper(mapper);
            this.SetTemplate(factory);
            this.Initialize(configs);
        }

        #endregion

        #region 非公开方法

        /// <summary>
        /// 初始化数据提供器工厂必要数据。
        /// </summary>
        /// <param name="configs">配置的数据库配置项集合。</param>
        protected virtual void Initialize(DbConfig[] configs)
        {
            // Both dictionaries ignore case, so "Master" and "master" name the same entry, and
            // they are rebuilt from scratch on every call.
            this.Configs = new Dictionary<string, DbConfig>(StringComparer.OrdinalIgnoreCase);
            this.Listeners = new Dictionary<string, IDbListener[]>(StringComparer.OrdinalIgnoreCase);
            if (configs != null)
            {
                foreach (DbConfig config in configs)
                {
                    // Entries are changed in place: a timeout of 0 or less becomes 60, and a blank
                    // name or type becomes "Master".
                    if (config.CommandTimeout <= 0)
                    {
                        config.CommandTimeout = 60;
                    }
                    if (string.IsNullOrWhiteSpace(config.Name))
                    {
                        config.Name = "Master";
                    }
                    if (string.IsNullOrWhiteSpace(config.Type))
                    {
                        config.Type = "Master";
                    }
                    // A later entry with the same name replaces an earlier one and its listeners;
                    // with entries named "Main" and "main", only the second remains.
                    if (this.Configs.ContainsKey(config.Name))
                    {
                        this.Configs.Remove(config.Name);
                        this.Listeners.Remove(config.Name);
                    }
                    this.Configs.Add(config.Name, config);
                    if (!string.IsNullOrWhiteSpace(config.Listeners))
                    {
                        // Listener type names are separated by '|' and empty pieces are dropped;
                        // each type is resolved and created once here, so every context built from
                        // this entry shares the same listener instances.
                        IDbListener[] listeners = config.Listeners.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(key => (IDbListener)Activator.CreateInstance(Type.GetType(key, true, true))).ToArray();
                        // An entry whose string yields no type names adds no listener array.
                        if (listeners.Length != 0)
                        {
                            if (this.Listeners.ContainsKey(config.Name))
                            {
                                this.Listeners.Remove(config.Name);
                            }
                            this.Listeners.Add(config.Name, listeners);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置对象映射器。
        /// </summary>
        /// <param name="mapper">数据对象映射器。</param>
        protected virtual void SetMapper(IDbMapper mapper)
        {
            // Null is refused, so Mapper is never null once a constructor has finished.
            if (mapper == null)
            {
                throw new ArgumentNullException("mapper");
            }
            this.Mapper = mapper;
        }

        /// <summary>
        /// 设置数据模板工厂对象。
        /// </summary>
        /// <param name="factory">数据模板工厂对象。</param>
        protected virtual void SetTemplate(IDbTemplateFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            this.Template = factory;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置数据库连接信息。
        /// </summary>
        protected IDictionary<string, DbConfig> Configs { get; set; }

        /// <summary>
        /// 获取或设置数据对象映射器。
        /// </summary>
        protected IDbMapper Mapper { get; set; }

        /// <summary>
        /// 获取或设置数据模板工厂对象。
        /// </summary>
        protected IDbTemplateFactory Template { get; set; }

        /// <summary>
        /// 获取或设置数据库数据请求监听器
        /// </summary>
        protected IDictionary<string, IDbListener[]> Listeners { get; set; }

        #endregion

        #region IDbContextFactory 成员

        /// <summary>
        /// 根据名称创建数据库请求上下文。
        /// </summary>
        /// <param name="name">数据库配置的名称。</param>
        /// <returns>数据库请求上下文。</returns>
        /// <exception cref="System.ArgumentException">参数为空或null。</exception>
        /// <exception cref="System.InvalidOperationException">在签入的数据库配置中找不到参数指定的配置对象。</exception>
        public virtual IDbContext Create(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            // A name not present after normalization throws, and an entry configured with a blank
            // name is reachable as "Master".
            if (!this.Configs.ContainsKey(name))
            {
                throw new InvalidOperationException(string.Format("找不到名称为{0}的数据库连接配置信息。", name));
            }
            DbConfig config = this.Configs[name];
            return this.Create(config);
        }

        /// <summary>
        /// 创建数据库请求上下文。
        /// </summary>
        /// <returns>数据库请求上下文。</returns>
        public virtual IDbContext Create(DbConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            // Provider must be a resolvable type name; resolution throws rather than returning
            // null, and it ignores case.
            Type type = Type.GetType(config.Provider, true, true);
            IDbListener[] listeners = null;
            // A database with no listener array gets null, which turns off recording in the
            // context.
            if (this.Listeners.ContainsKey(config.Name))
            {
                listeners = this.Listeners[config.Name];
            }
            // The provider type must have a public constructor that takes name, type, connection
            // string, timeout, mapper, template factory and listeners in that order, as
            // DbContextBase's constructor does.
            return (IDbContext)Activator.CreateInstance(type, config.Name, config.Type, config.ConnectionString, config.CommandTimeout, this.Mapper, this.Template, listeners);
        }

        #endregion
    }
}
