/*
 * Keeps a registry of exports keyed by contract type and name, and creates instances from it.
 * Registrations come from configuration entries, assembly scans for ExportAttribute, or direct
 * calls. All of them pass through one of the two GetExport methods, which validate the pairing and
 * build the ExportDescriptor added to the container. One reader-writer lock guards the container:
 * registration and removal take the write lock, while lookups and creation take the read lock. A
 * blank name defaults to the contract type's FullName, which every unnamed Create overload looks
 * up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Origin.Reverse
{
    /// <summary>
    /// 正负逆向工程提供者
    /// </summary>
    public class ReverseProvider : IReverseProvider
    {
        /// <summary>
        /// 初始化Origin.Reverse.ReverseProvider
        /// </summary>
        public ReverseProvider()
        {
            // The container takes no lock of its own, so every access to Exports below goes
            // through Synchro.
            Synchro = new Threading.ReaderWriterLockSafe();
            Exports = new ExportContainer();
        }

        /// <summary>
        /// 导出容器
        /// </summary>
        protected IExportContainer Exports { get; set; }
        /// <summary>
        /// 锁
        /// </summary>
        protected Threading.ReaderWriterLockSafe Synchro { get; set; }

        /// <summary>
        /// 注册导出项
        /// </summary>
        /// <param name="configs">导出项</param>
        public virtual void Register(params ExportConfig[] configs)
        {
            // Entries are registered in order, so when one entry fails, the earlier entries stay
            // registered.
            if (configs == null)
            {
                throw new ArgumentNullException("configs");
            }

            foreach (var item in configs)
            {
                // Type.GetType with throwOnError and ignoreCase set throws when a name cannot be
                // resolved. A type outside this library's assembly and mscorlib needs its
                // assembly-qualified name.
                Register(item.ContractName, Type.GetType(item.ContractType, true, true), Type.GetType(item.Type, true, true), item.Singleton);
            }
        }

        /// <summary>
        /// 注册程序集
        /// </summary>
        /// <param name="assemblies">程序集数组</param>
        public virtual void Register(params System.Reflection.Assembly[] assemblies)
        {
            if (assemblies == null)
            {
                throw new ArgumentNullException("assemblies");
            }

            // The write lock is held across the whole scan, so no lookup sees a partly scanned
            // assembly.
            Synchro.EnterWriteLock();
            try
            {
                foreach (var assembly in assemblies)
                {
                    // Assemblies are skipped by FullName prefix, so any assembly whose name merely
                    // begins with one of these strings, such as one starting with System, is left
                    // out.
                    if (assembly.FullName.StartsWith("System") ||
                        assembly.FullName.StartsWith("Microsoft") ||
                        assembly.FullName.StartsWith("Garravia") ||
                        assembly.FullName.StartsWith("mscorlib"))
                    {
                        continue;
                    }

                    // GetTypes throws ReflectionTypeLoadException if any type in the assembly
                    // cannot be loaded, and that ends the whole scan.
                    foreach (var type in assembly.GetTypes())
                    {
                        // Attributes are read with inherit false, so a subclass of an exported
                        // class is registered only if it carries its own ExportAttribute.
                        var attributes = type.GetCustomAttributes(false);
                        if (attributes.Any(key => key is ExportAttribute))
                        {
                            ExportAttribute attribute = (ExportAttribute)attributes.FirstOrDefault(key => key is ExportAttribute);
                            // A null ContractName from the shorter attribute constructors is
                            // replaced with the contract type's FullName in Register.
                            Register(attribute.ContractName, attribute.ContractType, type, attribute.Singleton);
                        }
                    }
                }
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }

        /// <summary>
        /// 注册导出类型
        /// </summary>
        /// <param name="contractName">合约名称</param>
        /// <param name="contractType">合约类型</param>
        /// <param name="type">导出类型</param>
        /// <param name="singleton">是否作为单例导出</param>
        public virtual void Register(string contractName, System.Type contractType, System.Type type, bool singleton)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Example: for contract type App.IStore with no name, the export is stored as
            // "App.IStore", which Create(typeof(App.IStore)) later finds.
            if (string.IsNullOrWhiteSpace(contractName))
            {
                contractName = contractType.FullName;
            }

            // The descriptor is built and checked before the lock is taken, so reflection and
            // validation failures throw without touching the container.
            var export = GetExport(contractName, contractType, type, singleton);

            Synchro.EnterWriteLock();
            try
            {
                // An existing export with the same type and the same name, ignoring case, is
                // replaced.
                Exports.Add(export);
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }
        /// <summary>
        /// 注册导出类型
        /// </summary>
        /// <param name="contractName">标识名称</param>
        /// <param name="contractType">合同类型</param>
        /// <param name="instance">实例值</param>
        public virtual void Register(string contractName, System.Type contractType, object instance)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (string.IsNullOrWhiteSpace(contractName))
            {
                contractName = contractType.FullName;
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // The supplied object becomes a single shared instance: every Create for this name
            // returns it and refuses arguments.
            var export = GetExport(contractName, contractType, instance);

            Synchro.EnterWriteLock();
            try
            {
                Exports.Add(export);
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }
        /// <summary>
        /// 卸载指定合约类型的导出
        /// </summary>
        /// <param name="contractName">合约名称</param>
        /// <param name="contractType">合约类型</param>
        public virtual void Unregister(string contractName, System.Type contractType)
        {
            // Unlike Register, this refuses a blank name instead of defaulting it. To remove an
            // export registered without a name, pass the contract type's FullName.
            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            Synchro.EnterWriteLock();
            try
            {
                // Removing an unknown name or type does nothing.
                Exports.Remove(contractName, contractType);
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }
        /// <summary>
        /// 卸载指定合约类型的全部导出
        /// </summary>
        /// <param name="contractType">合约类型</param>
        public virtual void Unregister(System.Type contractType)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            Synchro.EnterWriteLock();
            try
            {
                // Removes every named export under the type.
                Exports.Remove(contractType);
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }

        /// <summary>
        /// 导出描述符构造
        /// </summary>
        /// <param name="contractName">合约名称</param>
        /// <param name="contractType">合约类型</param>
        /// <param name="type">类型</param>
        /// <param name="singleton">单例</param>
        protected virtual IExportDescriptor GetExport(string contractName, System.Type contractType, System.Type type, bool singleton)
        {
            // Because this method is protected and virtual, overriding it changes how every
            // type-based registration builds its descriptor.
            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // A type may be registered as its own contract. Otherwise it must be assignable to the
            // contract, for example a class that implements the contract interface.
            if (contractType != type)
            {
                if (!contractType.IsAssignableFrom(type))
                {
                    throw new InvalidOperationException(String.Format("导出类型{0}并非继承自类型{1}。", type.FullName, contractType.FullName));
                }
            }

            // Interfaces and abstract classes are refused because they have no constructor to
            // invoke, and this holds even when the type is its own contract.
            if (type.IsInterface || type.IsAbstract)
            {
                throw new InvalidOperationException(String.Format("无法注册抽象类或接口{0}的导出关系。", type.FullName));
            }

            return new ExportDescriptor(contractName, contractType, type, singleton);
        }
        /// <summary>
        /// 描述符构造
        /// </summary>
        /// <param name="contractName">合约名称</param>
        /// <param name="contractType">契约类型</param>
        /// <param name="value">实例值</param>
        /// <returns></returns>
        protected virtual IExportDescriptor GetExport(string contractName, System.Type contractType, object value)
        {
            // Every instance-based registration builds its descriptor through this overridable
            // method.
            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Only assignability is checked here; the instance already exists, so no abstract or
            // constructor check is needed.
            if (!contractType.IsAssignableFrom(value.GetType()))
            {
                throw new InvalidOperationException(String.Format("导出类型{0}并非继承自类型{1}。", value.GetType().FullName, contractType.FullName));
            }

            return new ExportDescriptor(contractName, contractType, value);
        }

        /// <summary>
        /// 检查指定名称与类型的导出描述符是否已注册
        /// </summary>
        /// <param name="contractType">合约类型</param>
        public virtual bool Contains(System.Type contractType)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            Synchro.EnterReadLock();
            try
            {
                // The container drops a type once it has no names left, so a non-null result means
                // at least one export is registered.
                return Exports.GetValue(contractType) != null;
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }
        /// <summary>
        /// 检查指定名称与类型的导出描述符是否已注册
        /// </summary>
        /// <param name="contractName">合约类型</param>
        /// <param name="contractType">合约类型</param>
        public virtual bool Contains(string contractName, System.Type contractType)
        {
            // A blank name is refused here instead of defaulted; pass the contract type's FullName
            // to check an unnamed export.
            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            Synchro.EnterReadLock();
            try
            {
                return Exports.GetValue(contractName, contractType) != null;
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }

        /// <summary>
        /// 创建指定名称与类型的实例
        /// </summary>
        /// <param name="contractName">标识名称</param>
        /// <param name="contractType">合同类型</param>
        /// <param name="parameters">构造函数参数数组</param>
        public virtual object Create(string contractName, Type contractType, object[] parameters)
        {
            // Blank names are refused here; only the overloads without a name fill in the FullName
            // default.
            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            // The read lock lets many callers create instances at once while blocking changes to
            // the registry. A singleton's own lock still serializes its first construction.
            Synchro.EnterReadLock();
            try
            {
                IExportDescriptor export = Exports.GetValue(contractName, contractType);
                if (export == null)
                {
                    // An unregistered pair throws instead of returning null.
                    throw new InvalidOperationException(String.Format("找不到名称为{0}类型为{1}的导出描述符。", contractName, contractType.FullName));
                }

                // Parameters pass through unchanged: a null array means the parameterless
                // constructor, and singletons throw on any non-empty array.
                return export.Invoke(parameters);
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }
        /// <summary>
        /// 创建指定类型的实例集合
        /// </summary>
        /// <param name="contractType">合同类型</param>
        /// <param name="parameters">构造函数参数</param>
        public virtual object[] CreateMany(Type contractType, object[] parameters)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            Synchro.EnterReadLock();
            try
            {
                // Every export under the type is invoked with the same parameters, so they must
                // fit a constructor of each registered type. One failure aborts the call with no
                // partial result.
                var exports = Exports.GetValue(contractType);
                if (exports == null || exports.Length == 0)
                {
                    // An unregistered type throws instead of returning an empty array.
                    throw new InvalidOperationException(String.Format("找不到类型为{0}的导出描述符。", contractType.FullName));
                }

                List<object> results = new List<object>();
                foreach (var export in exports)
                {
                    // Singleton exports contribute their shared instance, and the others
                    // contribute a new one.
                    results.Add(export.Invoke(parameters));
                }
                return results.ToArray();
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }

        /// <summary>
        /// 检查指定名称与类型的导出描述符是否已注册
        /// </summary>
        /// <typeparam name="TContract">合约类型</typeparam>
        public virtual bool Contains<TContract>()
        {
            // The generic shorthands forward to the Type-based overloads and share their checks.
            return Contains(typeof(TContract));
        }
        /// <summary>
        /// 检查指定名称与类型的导出描述符是否已注册
        /// </summary>
        /// <typeparam name="TContract">合约类型</typeparam>
        /// <param name="contractName">合约名称</param>
        public virtual bool Contains<TContract>(string contractName)
        {
            return Contains(contractName, typeof(TContract));
        }
        /// <summary>
        /// 创建指定名称与类型的实例
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="contractName">标识名称</param>
        /// <param name="parameters">构造函数参数数组</param>
        public virtual T Create<T>(string contractName, object[] parameters)
        {
            // The cast holds for a found export, because GetExport accepts only types assignable
            // to typeof(T).
            return (T)Create(contractName, typeof(T), parameters);
        }
        /// <summary>
        /// 创建指定名称与类型的实例
        /// </summary>
        /// <param name="contractName">标识名称</param>
        /// <param name="contractType">合同类型</param>
        public virtual object Create(string contractName, Type contractType)
        {
            // Null parameters select the parameterless constructor.
            return Create(contractName, contractType, null);
        }
        /// <summary>
        /// 创建指定名称与类型的实例
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="contractName">标识名称</param>
        public virtual T Create<T>(string contractName)
        {
            return (T)Create(contractName, typeof(T), null);
        }
        /// <summary>
        /// 创建指定类型的实例
        /// </summary>
        /// <param name="contractType">合约类型名称</param>
        /// <param name="parameters">构造函数参数数组</param>
        public virtual object Create(Type contractType, object[] parameters)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            // Looks up only the default name, the type's FullName, so exports registered under
            // other names for the same type are not reached here.
            return Create(contractType.FullName, contractType, parameters);
        }
        /// <summary>
        /// 创建指定类型的实例
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="parameters">构造函数参数数组</param>
        /// <returns></returns>
        public virtual T Create<T>(object[] parameters)
        {
            // Uses the same default-name lookup as Create(Type, object[]).
            return (T)Create(typeof(T).FullName, typeof(T), parameters);
        }
        /// <summary>
        /// 创建指定类型的实例
        /// </summary>
        /// <param name="contractType">合同类型</param>
        public virtual object Create(Type contractType)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            // This unnamed, parameterless form finds only the export stored under the FullName
            // default.
            return Create(contractType.FullName, contractType, null);
        }
        /// <summary>
        /// 创建指定类型的实例
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        public virtual T Create<T>()
        {
            return (T)Create(typeof(T).FullName, typeof(T), null);
        }

        /// <summary>
        /// 创建指定类型的实例集合
        /// </summary>
        /// <typeparam name="T">合同类型</typeparam>
        /// <param name="parameters">构造函数参数数组</param>
        public virtual T[] CreateMany<T>(object[] parameters)
        {
            // Each result comes from an export checked as assignable to T, so the casts hold.
            object[] instances = CreateMany(typeof(T), parameters);
            List<T> results = new List<T>();
            foreach (var item in instances)
            {
                results.Add((T)item);
            }
            return results.ToArray();
        }
        /// <summary>
        /// 创建指定类型的实例集合
        /// </summary>
        /// <param name="contractType">合同类型</param>
        public virtual object[] CreateMany(Type contractType)
        {
            // Null parameters mean every registered type must either offer a public parameterless
            // constructor or be a singleton.
            return CreateMany(contractType, null);
        }
        /// <summary>
        /// 创建指定类型的实例集合
        /// </summary>
        /// <typeparam name="T">合同类型</typeparam>
        public virtual T[] CreateMany<T>()
        {
            // Same as CreateMany<T>(object[]) called with no arguments.
            object[] instances = CreateMany(typeof(T));
            List<T> results = new List<T>();
            foreach (var item in instances)
            {
                results.Add((T)item);
            }
            return results.ToArray();
        }
    }
}
