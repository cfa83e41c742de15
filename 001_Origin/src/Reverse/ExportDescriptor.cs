/*
 * Describes how to produce instances for one contract type and name. An instance can come from a
 * concrete type through a matching public constructor, from that type as a lazily built single
 * instance, or from an instance supplied up front. The constructors are collected once at
 * construction. Invoke either returns the stored single instance or picks the first constructor
 * whose parameters fit the given arguments. A per-descriptor lock makes sure the single instance
 * is built only once.
 */
using System;
using System.Linq;
using System.Text;

namespace Origin.Reverse
{
    /// <summary>
    /// 导出描述符
    /// </summary>
    public class ExportDescriptor : IExportDescriptor
    {
        /// <summary>
        /// 初始化Origin.Reverse.ExportDescriptor
        /// </summary>
        /// <param name="contractName">导出契约名称</param>
        /// <param name="contractType">导出契约类型</param>
        /// <param name="type">导出载体类型</param>
        /// <param name="singleton">单例模式导出</param>
        public ExportDescriptor(string contractName, System.Type contractType, System.Type type, bool singleton)
        {
            // The name is required here; ReverseProvider fills in its default before calling.
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            Type = type;
            ContractType = contractType;
            ContractName = contractName;
            Singleton = singleton;
            Synchro = new Threading.ReaderWriterLockSafe();

            // A singleton must have a public parameterless constructor. This is checked now, so
            // registration fails instead of the first Create.
            if (singleton)
            {
                var constructor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, new System.Type[] { }, null);
                if (constructor == null)
                {
                    throw new InvalidOperationException(String.Format("无法创建名称为{0}类型为{1}的单例实例，找不到该类型公共无参数构造函数。", ContractName, contractType.FullName));
                }
                Constructors = new System.Reflection.ConstructorInfo[] { constructor };
            }
            else
            {
                // Every public instance constructor is kept; if there are none, every Invoke
                // throws InvalidOperationException.
                Constructors = type.GetConstructors(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            }
        }
        /// <summary>
        /// 初始化Origin.Reverse.ExportDescriptor
        /// </summary>
        /// <param name="contractName">名称</param>
        /// <param name="contractType">契约类型</param>
        /// <param name="value">实例值</param>
        public ExportDescriptor(string contractName, System.Type contractType, object value)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The type is the instance's runtime type. Constructors stays null, but it is never
            // reached, because Invoke returns Value for singletons.
            Type = value.GetType();
            ContractType = contractType;
            ContractName = contractName;
            Singleton = true;
            Synchro = new Threading.ReaderWriterLockSafe();

            Value = value;
        }

        /// <summary>
        /// 锁
        /// </summary>
        protected Threading.ReaderWriterLockSafe Synchro { get; set; }

        /// <summary>
        /// 描述符导出类型
        /// </summary>
        public System.Type Type { get; protected set; }
        /// <summary>
        /// 描述符契约类型
        /// </summary>
        public System.Type ContractType { get; protected set; }
        /// <summary>
        /// 描述符契约名称
        /// </summary>
        public string ContractName { get; protected set; }
        /// <summary>
        /// 描述符导出单例标识
        /// </summary>
        public bool Singleton { get; protected set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public System.Reflection.ConstructorInfo[] Constructors { get; protected set; }
        /// <summary>
        /// 实例值
        /// </summary>
        public object Value { get; protected set; }

        /// <summary>
        /// 触发以获取实例
        /// </summary>
        /// <param name="input">输入参数</param>
        public object Invoke(object[] input)
        {
            // A null argument array is treated as a call with no arguments.
            if (input == null)
            {
                input = new object[0];
            }

            // Singletons and supplied instances accept no arguments, though an empty array is
            // still allowed.
            if (Value != null || Singleton)
            {
                if (input.Length > 0)
                {
                    throw new InvalidOperationException(String.Format("名称为{0}类型为{1}的类型已注册为单例实例，无法接收任何参数。", ContractName, ContractType.FullName));
                }
            }

            if (Singleton)
            {
                Synchro.EnterUpgradeableReadLock();
                try
                {
                    // Value is checked again under the upgradeable lock, so concurrent first calls
                    // build only one instance and all of them return it.
                    if (Value != null)
                    {
                        return Value;
                    }

                    Synchro.EnterWriteLock();
                    try
                    {
                        // If the constructor throws, the exception arrives wrapped in
                        // TargetInvocationException. Value then stays null, and the next call
                        // tries again.
                        Value = Constructors[0].Invoke(new object[] { });
                        return Value;
                    }
                    finally
                    {
                        Synchro.ExitWriteLock();
                    }
                }
                finally
                {
                    Synchro.ExitUpgradeableReadLock();
                }
            }

            System.Reflection.ConstructorInfo constructor = null;

            // The first fitting constructor in array order wins, so when two overloads both fit,
            // the choice follows that order.
            foreach (var item in Constructors)
            {
                var parameters = item.GetParameters();
                // The argument count must equal the parameter count exactly; optional and params
                // parameters get no special treatment.
                if (parameters.Length != input.Length)
                {
                    continue;
                }

                bool matched = true;
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Null cannot fill a value-type parameter. Nullable<T> counts as a value type
                    // too, so null does not match an int? parameter.
                    if (input[i] == null && parameters[i].ParameterType.IsValueType)
                    {
                        matched = false;
                        break;
                    }
                    else if (input[i] != null && parameters[i].ParameterType != input[i].GetType() && !parameters[i].ParameterType.IsAssignableFrom(input[i].GetType()))
                    {
                        matched = false;
                        break;
                    }
                }

                if (matched)
                {
                    constructor = item;
                    break;
                }
            }

            if (constructor == null)
            {
                // Lists the argument types, each followed by a comma, for example
                // "System.String,null,".
                StringBuilder builder = new StringBuilder();
                if (input.Length == 0)
                {
                    builder.Append("无参数");
                }
                else
                {
                    foreach (var item in input)
                    {
                        builder.AppendFormat("{0},", item == null ? "null" : item.GetType().FullName);
                    }
                }
                throw new InvalidOperationException(string.Format("类型{0}中，找不到参数类型为{1}的公共构造函数。", ContractType.FullName, builder.ToString()));
            }

            // Non-singleton calls build a new instance every time.
            return constructor.Invoke(input);
        }
    }
}
