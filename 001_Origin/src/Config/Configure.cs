/*
 * Merges the XML config texts from an IConfigReader into one in-memory document rooted at an
 * Origin element, then answers dotted-path lookups against it. Load turns every attribute into a
 * child element and adds each top-level section under the shared root, refusing a section name
 * that appears twice across files. GetSection walks the path and caches the element found.
 * GetConfig converts a section to a requested type through XML deserialization and caches the
 * resulting object. A reader-writer lock guards the caches, and Reload swaps in a fresh document
 * under the write lock.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Collections.Generic;
using Origin.Threading;

namespace Origin.Config
{
    /// <summary>
    /// 系统配置信息提供程序
    /// </summary>
    public class Configure : IConfigProvider
    {
        /// <summary>
        /// 初始化系统配置信息的新实例
        /// </summary>
        public Configure()
            : this(new ConfigReader())
        {
        }

        /// <summary>
        /// 初始化系统配置信息的新实例
        /// </summary>
        /// <param name="reader">配置信息读取器</param>
        public Configure(IConfigReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // Both caches compare keys ignoring case, so "Smtp.Host" and "SMTP.HOST" share an
            // entry once either one has been cached.
            this.Configs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            this.Sections = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
            this.Encoding = Encoding.UTF8;
            // The root is an element named Origin, and section lookups strip a leading "Origin."
            // prefix because paths are taken relative to this root.
            this.Document = new XDocument(new XElement("Origin"));
            this.Synchro = new ReaderWriterLockSafe();
            this.Reader = reader;
            // Load runs during construction, so a reader that throws, malformed XML or a duplicate
            // section makes the constructor throw.
            this.Load();
        }

        /// <summary>
        /// 获取配置信息读取器
        /// </summary>
        public IConfigReader Reader
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取服务配置文档
        /// </summary>
        protected XDocument Document
        {
            get;
            set;
        }

        /// <summary>
        /// 获取配置文件的字符编码格式
        /// </summary>
        protected Encoding Encoding
        {
            get;
            set;
        }

        /// <summary>
        /// 获取当前配置对象线程同步对象
        /// </summary>
        protected ReaderWriterLockSafe Synchro
        {
            get;
            set;
        }

        /// <summary>
        /// 获取服务配置信息节点
        /// </summary>
        protected IDictionary<string, object> Configs
        {
            get;
            set;
        }

        /// <summary>
        /// 获取缓冲的配置节点对象
        /// </summary>
        protected IDictionary<string, XElement> Sections
        {
            get;
            set;
        }

        /// <summary>
        /// 加载配置文件内容
        /// </summary>
        protected virtual void Load()
        {
            string[] configs = Reader.Read();
            if (configs != null && configs.Length > 0)
            {
                foreach (string config in configs)
                {
                    // Texts whose root is not an Origin element are skipped; text that is not
                    // well-formed XML makes XDocument.Parse throw.
                    XElement node = XDocument.Parse(config).Element("Origin");
                    if (node != null)
                    {
                        // Attributes are flattened before merging so that every value, whether it
                        // began as an attribute or not, can be reached as a child element by
                        // GetSection.
                        this.XmlFormat(node);
                        foreach (var item in node.Elements())
                        {
                            // Only top-level section names are checked: two files may not both
                            // define Smtp, for example, even if their contents differ.
                            if (Document.Root.Element(item.Name) != null)
                            {
                                throw new InvalidOperationException(String.Format("当前配置信息中已包含{0}节点，无法继续添加该节点。", item.Name));
                            }
                            Document.Root.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 从新加载配置文件内容
        /// </summary>
        public virtual void Reload()
        {
            // Holding the write lock keeps readers from seeing caches that are emptied before the
            // new content has loaded. If Load throws, the document stays partly loaded and the
            // caches stay empty.
            this.Synchro.EnterWriteLock();
            try
            {
                this.Document = new XDocument(new XElement("Origin"));
                this.Configs.Clear();
                this.Sections.Clear();
                this.Load();
            }
            finally
            {
                this.Synchro.ExitWriteLock();
            }
        }

        /// <summary>
        /// 判断配置中是否包含指定的配置节
        /// </summary>
        /// <param name="name">配置节名称，该名称可以包含点号，比如 SMTP.Service.Imap</param>
        /// <returns>返回判断包含结果</returns>
        public virtual bool Contains(string name)
        {
            if (this.GetSection(name) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取指定的配置节的配置值
        /// </summary>
        /// <param name="name">配置节名称，该名称可以包含点号，比如 SMTP.Service.Imap</param>
        /// <returns>返回获取的配置值</returns>
        public virtual string GetValue(string name)
        {
            XElement section = this.GetSection(name);
            if (section == null)
            {
                return null;
            }
            return section.Value;
        }

        /// <summary>
        /// 获取指定的配置节对象
        /// </summary>
        /// <param name="name">配置节名称，该名称可以包含点号，比如 SMTP.Service.Imap</param>
        /// <returns>返回获取的配置节值，该值是一个对象实例实例</returns>
        public virtual XElement GetSection(string name)
        {
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            this.Synchro.EnterUpgradeableReadLock();
            try
            {
                // The cache is checked with the name exactly as given, ignoring case, before any
                // prefix is stripped.
                if (this.Sections.ContainsKey(name))
                {
                    return this.Sections[name];
                }
                // Appending a dot makes only a whole first segment match: Origin.Smtp and Origin
                // are stripped, but OriginX.Smtp is not. For Origin.Smtp.Host the prefix is
                // removed and the dots trimmed, leaving Smtp.Host.
                if ((name + ".").StartsWith(Document.Root.Name + ".", StringComparison.OrdinalIgnoreCase))
                {
                    name = name.Remove(0, Document.Root.Name.ToString().Length);
                    name = name.TrimStart('.').TrimEnd('.');
                }
                // Empty segments are dropped, so Smtp..Host walks the same path as Smtp.Host; an
                // empty list, as from the bare name Origin, leaves the root itself as the result.
                string[] names = name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                XElement element = this.Document.Root;
                for (int index = 0; index < names.Length; index++)
                {
                    // Element returns the first child with that exact, case-sensitive XML name, so
                    // when child names repeat the first one wins.
                    element = element.Element(names[index]);
                    if (element == null)
                    {
                        break;
                    }
                }
                if (element == null)
                {
                    // A miss is not cached, so each lookup of an absent section walks the document
                    // again.
                    return null;
                }
                // Taking the write lock while holding the upgradeable read lock is the upgrade
                // step. The element is cached under the stripped name, so Origin.Smtp.Host is
                // stored as Smtp.Host.
                this.Synchro.EnterWriteLock();
                try
                {
                    this.Sections[name] = element;
                }
                finally
                {
                    this.Synchro.ExitWriteLock();
                }
                return element;
            }
            finally
            {
                this.Synchro.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// 获取指定的配置节的对象
        /// </summary>
        /// <param name="name">配置节名称，该名称可以包含点号，比如 SMTP.Service.Imap</param>
        /// <param name="type">获取的配置节对象转型的目标类型</param>
        /// <returns>返回获取的配置节值，该值是一个对象实例实例</returns>
        public virtual object GetConfig(string name, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            // Only the object cache is consulted under the read lock, and the lock is released
            // before GetSection takes its own upgradeable lock.
            this.Synchro.EnterReadLock();
            try
            {
                if (this.Configs.ContainsKey(name))
                {
                    // The cache is keyed by name only, so once an object is cached the type
                    // argument plays no part in what is returned.
                    return this.Configs[name];
                }
            }
            finally
            {
                this.Synchro.ExitReadLock();
            }

            if ((name + ".").StartsWith(Document.Root.Name + ".", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Remove(0, Document.Root.Name.ToString().Length);
                name = name.TrimStart('.').TrimEnd('.');
            }
            XElement element = this.GetSection(name);
            if (element == null)
            {
                // An absent section yields null and nothing is cached.
                return element;
            }
            // Conversion runs outside any lock, so two threads may both convert the same section;
            // the Remove before Add lets the later one overwrite instead of throwing on a
            // duplicate key.
            object config = this.Convent(type, element);
            this.Synchro.EnterWriteLock();
            try
            {
                this.Configs.Remove(name);
                this.Configs.Add(name, config);
                return config;
            }
            finally
            {
                this.Synchro.ExitWriteLock();
            }
        }

        /// <summary>
        /// 获取指定的配置节的对象
        /// </summary>
        /// <typeparam name="T">获取的配置节对象转型的目标类型</typeparam>
        /// <param name="name">配置节名称，该名称可以包含点号，比如 SMTP.Service.Imap</param>
        /// <returns>返回获取的配置节值，该值是一个对象实例实例</returns>
        public virtual T GetConfig<T>(string name)
        {
            // If the section is missing, null is cast to T, which throws NullReferenceException
            // for a non-nullable value type and returns null for any other type.
            return (T)this.GetConfig(name, typeof(T));
        }

        /// <summary>
        /// 将属性转化为子节点（节点属性同时也能解决一些多级配置，但是增加一级配置同样需要修改代码，与节点没有根本区别，就没必要搞两种区别对待）
        /// </summary>
        /// <param name="element">需要转换的配置节</param>
        protected virtual void XmlFormat(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // Children are flattened first, so the elements created from this element's attributes
            // below are not revisited.
            if (element.Elements().Count() > 0)
            {
                foreach (XElement child in element.Elements())
                {
                    this.XmlFormat(child);
                }
            }
            foreach (XAttribute attribute in element.Attributes())
            {
                // SectionType and SectionProvider are not copied, and RemoveAttributes below
                // deletes them as well, so they never reach the merged document.
                if (attribute.Name != "SectionType" &&
                    attribute.Name != "SectionProvider")
                {
                    // Example: <Smtp Host="a" Port="25"/> becomes
                    // <Smtp><Host>a</Host><Port>25</Port></Smtp>.
                    element.Add(new XElement(attribute.Name, attribute.Value));
                }
            }
            element.RemoveAttributes();
        }

        /// <summary>
        /// 转换配置节点
        /// </summary>
        /// <param name="type">自定义配置节要转换的目标类型</param>
        /// <param name="element">配置节对象内容</param>
        /// <returns>转换为目标类型后的结果对象实例</returns>
        protected virtual object Convent(Type type, XElement element)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // An array section is wrapped in a root named ArrayOf plus the element type's short
            // name; a NameValueConfig[] section becomes <ArrayOfNameValueConfig> holding the
            // section's children, which is then passed to SerializeHelper.XmlDesrialize.
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                StringBuilder builder = new StringBuilder(String.Format("<ArrayOf{0}>\r\n", elementType.Name));
                foreach (XElement child in element.Elements())
                {
                    builder.AppendFormat("  {0}\r\n", child.ToString());
                }
                builder.AppendFormat(String.Format("</ArrayOf{0}>\r\n", elementType.Name));
                return SerializeHelper.XmlDesrialize(builder.ToString(), type, this.Encoding);
            }
            // Checked after arrays and before enums, so a type that TypeHelper treats as simple
            // never reaches the enum branch; the section's text is converted directly.
            if (TypeHelper.IsSimpleType(type))
            {
                return TypeHelper.SimpleConvent(element.Value, type);
            }
            if (type.IsEnum)
            {
                // Enum.Parse is case-sensitive and accepts member names or numbers; an unknown
                // value throws ArgumentException.
                return Enum.Parse(type, element.Value);
            }
            else
            {
                // Other types are rebuilt under an element named after the type's short name, not
                // the section name, so a section named Mail can fill a class SmtpConfig once its
                // children are placed under <SmtpConfig>.
                StringBuilder builder = new StringBuilder(String.Format("<{0}>\r\n", type.Name));
                foreach (XElement child in element.Elements())
                {
                    builder.AppendFormat("  {0}\r\n", child.ToString());
                }
                builder.AppendFormat(String.Format("</{0}>\r\n", type.Name));
                return SerializeHelper.XmlDesrialize(builder.ToString(), type, this.Encoding);
            }
        }
    }
}
