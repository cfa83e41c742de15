using System;
using System.Reflection;
using Origin.Config;
using Origin.Reverse;

namespace System
{
    /// <summary>
    /// 反向代理相关操作功能。
    /// </summary>
    public static class Reversing
    {
        /// <summary>
        /// 反向代理功能。
        /// </summary>
        private static IReverseProvider reverse;

        /// <summary>
        /// 配置相关功能。
        /// </summary>
        private static IConfigProvider config;

        /// <summary>
        /// 获取反向代理功能。
        /// </summary>
        public static IReverseProvider Reverse
        {
            get
            {
                if (reverse == null)
                {
                    reverse = new ReverseProvider();

                    if (Config.Contains("Reverse"))
                    {
                        ExportConfig[] configs = config.GetConfig<ExportConfig[]>("Reverse.Exports");
                        if (configs != null && configs.Length > 0)
                        {
                            reverse.Register(configs);
                        }
                    }

                    reverse.Register(typeof(IConfigProvider).FullName, typeof(IConfigProvider), Config);
                    reverse.Register(typeof(LoginHelperProvider).FullName, typeof(LoginHelperProvider), typeof(LoginHelperProvider), true);

                }
                return reverse;
            }
        }

        /// <summary>
        /// 获取配置管理功能。
        /// </summary>
        public static IConfigProvider Config
        {
            get
            {
                if (config == null)
                {
                    config = new Configure();
                }
                return config;
            }
        }

        /// <summary>
        /// 设置反向代理功能。
        /// </summary>
        /// <param name="provider">指定的反向代理功能。</param>
        public static void SetReverse(IReverseProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            reverse = provider;
        }

        /// <summary>
        /// 设置配置管理功能。
        /// </summary>
        /// <param name="configure">指定的配置管理功能。</param>
        public static void SetConfig(IConfigProvider configure)
        {
            if (configure == null)
            {
                throw new ArgumentNullException("configure");
            }
            config = configure;
        }

        /// <summary>
        /// 批量注册程序集中的对象。
        /// </summary>
        /// <param name="assemblies">需要注册对象的程序集数组。</param>
        public static void Register(Assembly[] assemblies)
        {
            Reverse.Register(assemblies);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <param name="type">对象模型类型。</param>
        public static void Register(Type contractType, Type type)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            Reverse.Register(contractType.FullName, contractType, type, false);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <typeparam name="TType">对象模型类型。</typeparam>
        public static void Register<TContract, TType>()
        {
            Reverse.Register(typeof(TContract).FullName, typeof(TContract), typeof(TType), false);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <param name="type">对象模型类型。</param>
        /// <param name="singleton">是否单实例。</param>
        public static void Register(Type contractType, Type type, bool singleton)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            Reverse.Register(contractType.FullName, contractType, type, singleton);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <typeparam name="TType">对象模型类型。</typeparam>
        /// <param name="singleton">是否单实例。</param>
        public static void Register<TContract, TType>(bool singleton)
        {
            Reverse.Register(typeof(TContract).FullName, typeof(TContract), typeof(TType), singleton);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <param name="contractName">契约名。</param>
        /// <param name="contractType">契约类型。</param>
        /// <param name="type">对象模型类型。</param>
        /// <param name="singleton">是否单实例。</param>
        public static void Register(string contractName, Type contractType, Type type, bool singleton)
        {
            Reverse.Register(contractName, contractType, type, singleton);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <typeparam name="TType">对象模型类型。</typeparam>
        /// <param name="contractName">契约名。</param>
        /// <param name="singleton">是否单实例。</param>
        public static void Register<TContract, TType>(string contractName, bool singleton)
        {
            Reverse.Register(contractName, typeof(TContract), typeof(TType), singleton);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <param name="instance">按引用注入的实例。</param>
        public static void Register(Type contractType, object instance)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            Reverse.Register(contractType.FullName, contractType, instance);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <param name="instance">按引用注入的实例。</param>
        public static void Register<TContract>(object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            Reverse.Register(typeof(TContract).FullName, typeof(TContract), instance);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <param name="contractName">契约名。</param>
        /// <param name="contractType">契约类型。</param>
        /// <param name="instance">按引用注入的实例。</param>
        public static void Register(string contractName, Type contractType, object instance)
        {
            Reverse.Register(contractName, contractType, instance);
        }

        /// <summary>
        /// 注册对象模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <param name="contractName">契约名。</param>
        /// <param name="instance">按引用注入的实例。</param>
        public static void Register<TContract>(string contractName, object instance)
        {
            Reverse.Register(contractName, typeof(TContract), instance);
        }

        /// <summary>
        /// 解除指定名称的契约类型注册。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        public static void Unregister(string contractName, Type contractType)
        {
            Reverse.Unregister(contractName, contractType);
        }

        /// <summary>
        /// 解除指定名称的契约类型注册。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <param name="contractName">契约名称。</param>
        public static void Unregister<TContract>(string contractName)
        {
            Reverse.Unregister(contractName, typeof(TContract));
        }

        /// <summary>
        /// 解除按类型名称注册的契约类型注册。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        public static void Unregister(Type contractType)
        {
            Reverse.Unregister(contractType);
        }

        /// <summary>
        /// 解除按类型名称注册的契约类型注册。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        public static void Unregister<TContract>()
        {
            Reverse.Unregister(typeof(TContract));
        }

        /// <summary>
        /// 获取是否存在契约类型对象。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <returns>契约类型对象是否存在。</returns>
        public static bool Contains(Type contractType)
        {
            return Reverse.Contains(contractType);
        }

        /// <summary>
        /// 获取是否存在契约类型对象。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <returns>契约类型对象是否存在。</returns>
        public static bool Contains<TContract>()
        {
            return Reverse.Contains(typeof(TContract));
        }

        /// <summary>
        /// 获取是否存在契约类型对象。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        /// <returns>契约类型对象是否存在。</returns>
        public static bool Contains(string contractName, Type contractType)
        {
            return Reverse.Contains(contractName, contractType);
        }

        /// <summary>
        /// 获取是否存在契约类型对象。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <param name="contractName">契约名称。</param>
        /// <returns>契约类型对象是否存在。</returns>
        public static bool Contains<TContract>(string contractName)
        {
            return Reverse.Contains(contractName, typeof(TContract));
        }

        /// <summary>
        /// 反向代理创建对象。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        /// <param name="parameters">构造函数所需参数。</param>
        /// <returns>创建的对象。</returns>
        public static object Create(string contractName, Type contractType, object[] parameters)
        {
            return Reverse.Create(contractName, contractType, parameters);
        }

        /// <summary>
        /// 反向代理创建对象。
        /// </summary>
        /// <typeparam name="T">契约类型。</typeparam>
        /// <param name="contractName">契约名称。</param>
        /// <param name="parameters">构造函数所需参数。</param>
        /// <returns>创建的对象。</returns>
        public static T Create<T>(string contractName, object[] parameters)
        {
            return (T)Create(contractName, typeof(T), parameters);
        }

        /// <summary>
        /// 反向代理创建对象。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        /// <returns>创建的对象。</returns>
        public static object Create(string contractName, Type contractType)
        {
            return Reverse.Create(contractName, contractType, null);
        }

        /// <summary>
        /// 反向代理创建对象。
        /// </summary>
        /// <typeparam name="T">契约类型。</typeparam>
        /// <param name="contractName">契约名称。</param>
        /// <returns>创建的对象。</returns>
        public static T Create<T>(string contractName)
        {
            return Reverse.Create<T>(contractName);
        }

        /// <summary>
        /// 反向代理创建对象。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <param name="parameters">构造函数所需参数。</param>
        /// <returns>创建的对象。</returns>
        public static object Create(Type contractType, object[] parameters)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            return Reverse.Create(contractType.FullName, contractType, parameters);
        }

        /// <summary>
        /// 反向代理创建对象。
        /// </summary>
        /// <typeparam name="T">契约类型。</typeparam>
        /// <param name="parameters">构造函数所需参数。</param>
        /// <returns>创建的对象。</returns>
        public static T Create<T>(object[] parameters)
        {
            return Reverse.Create<T>(parameters);
        }

        /// <summary>
        /// 反向代理创建对象。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <returns>创建的对象。</returns>
        public static object Create(Type contractType)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            return Reverse.Create(contractType.FullName, contractType, null);
        }

        /// <summary>
        /// 反向代理创建对象。
        /// </summary>
        /// <typeparam name="T">契约类型。</typeparam>
        /// <returns>创建的对象。</returns>
        public static T Create<T>()
        {
            return Reverse.Create<T>();
        }

        /// <summary>
        /// 反向代理创建对象数组。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <param name="parameters">构造函数所需参数。</param>
        /// <returns>创建的对象数组。</returns>
        public static object[] CreateMany(Type contractType, object[] parameters)
        {
            return Reverse.CreateMany(contractType, parameters);
        }

        /// <summary>
        /// 反向代理创建对象数组。
        /// </summary>
        /// <typeparam name="T">契约类型。</typeparam>
        /// <param name="parameters">构造函数所需参数。</param>
        /// <returns>创建的对象数组。</returns>
        public static T[] CreateMany<T>(object[] parameters)
        {
            return Reverse.CreateMany<T>(parameters);
        }

        /// <summary>
        /// 反向代理创建对象数组。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <returns>创建的对象数组。</returns>
        public static object[] CreateMany(Type contractType)
        {
            return Reverse.CreateMany(contractType);
        }

        /// <summary>
        /// 反向代理创建对象数组。
        /// </summary>
        /// <typeparam name="T">契约类型。</typeparam>
        /// <returns>创建的对象数组。</returns>
        public static T[] CreateMany<T>()
        {
            return Reverse.CreateMany<T>();
        }
    }
}
