/*
 * Maps a whole DataTable to an array or to a generic collection, producing one entity per row. The
 * constructor chooses the shape and stores its inputs. These are the element type, the element's
 * destination members, and the method used to store an element: Array.SetValue for arrays, Add for
 * collections. Map(object, object) fills an existing container. It builds the source members from
 * the first row, creates each element with Activator.CreateInstance, copies the columns with the
 * base Map and stores the element. Map(object, Type) first allocates the container: an array sized
 * to the row count, or an empty collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Origin.Mapper
{
    public class DataTableMapper : DataRowMapper
    { 
        /// <summary>
        /// Chains to the protected DataRowMapper constructor, so Destination is built from the
        /// element type below rather than from the container type.
        /// </summary>
        public DataTableMapper(Type toType)
            : base()
        {
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            FromType = typeof(DataTable);
            ToType = toType;
            if (toType.IsInterface || toType.IsAbstract)
            {
                throw new ArgumentException(string.Format("无法创建映射类型为接口或抽象类的{0}映射类型实例。", toType.FullName), "toType");
            }
            // Array case: for Order[] the element type is Order, and each row becomes one Order.
            if (typeof(Array).IsAssignableFrom(toType))
            {
                Type type = toType.GetElementType();
                Destination = GetMembers(type);
                ElementType = type;
                IsArray = true;
                // This resolves Array.SetValue(object value, int index); the Invoke call in Map
                // passes the entity first and the row index second.
                Method = ToType.GetMethod("SetValue", new Type[] { typeof(object), typeof(int) });
                return;
            }
            if (toType.IsGenericType)
            {
                toType.GetGenericTypeDefinition();
                Type[] arguments = toType.GetGenericArguments();
                // Generic types with more than one argument are refused; for example,
                // Dictionary<string, Order> has two.
                if (arguments.Length != 1)
                {
                    throw new ArgumentException(string.Format("映射目标类型{0}应仅包含一个泛型类型。", toType.FullName), "toType");
                }
                // The type must be assignable to ICollection<T> of its one argument. For example,
                // List<Order> passes, while a generic type that only implements IEnumerable<Order>
                // throws.
                if (!typeof(ICollection<>).MakeGenericType(arguments[0]).IsAssignableFrom(toType))
                {
                    throw new ArgumentException(string.Format("无法将类型{0}转换为泛型类型System.Collections.Generic.ICollection<T>。", toType.FullName), "toType");
                }
                Destination = GetMembers(arguments[0]);
                ElementType = arguments[0];
                IsCollection = true;
                // The Add method is looked up by name on the concrete collection type and later
                // invoked with one entity.
                Method = ToType.GetMethod("Add");
                return;
            }
            // Any type that is neither an array nor a single-argument generic collection throws,
            // so a constructed mapper always has IsArray or IsCollection set.
            throw new InvalidOperationException(string.Format("无法将类型System.Data.DataTable转换至类型{0}。", toType.FullName.ToString()));
        }

        protected Type ElementType
        {
            get; 
            set;
        }

        protected MethodInfo Method
        {
            get;
            set;
        }

        protected bool IsArray
        {
            get; 
            set;
        }

        protected bool IsCollection
        {
            get;
            set;
        }

        public override object Map(object from, object to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            if (from.GetType() != FromType)
            {
                throw new InvalidOperationException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序原始类型不符。", from.GetType().FullName, FromType.FullName));
            }
            if (to.GetType() != ToType)
            {
                throw new InvalidOperationException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序目标类型不符。", to.GetType().FullName, ToType.FullName));
            }
            // Source stays null until the first row is seen. With zero rows nothing is mapped, and
            // the container comes back unchanged.
            IDictionary<string, IMember> source = null; 
            DataTable table = from as DataTable;
            if (IsCollection)
            {
                // The members are built from the first row only and reused for the others, which
                // is valid because every row shares the table's column set.
                foreach (DataRow row in table.Rows)
                {
                    if (source == null)
                    {
                        source = GetMembers(row);
                    }
                    // Each element is created with Activator.CreateInstance, so the element type
                    // needs a public parameterless constructor.
                    object entity = Activator.CreateInstance(ElementType);
                    entity = Map(row, entity, source, Destination);
                    Method.Invoke(to, new object[] { entity });
                }
            }
            else if (IsArray)
            {
                // The row index doubles as the array index, so the rows keep their order: row 0
                // goes to slot 0, row 1 to slot 1.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (source == null)
                    {
                        source = GetMembers(table.Rows[i]);
                    }
                    object entity = Activator.CreateInstance(ElementType);
                    entity = Map(table.Rows[i], entity, source, Destination);
                    Method.Invoke(to, new object[] { entity, i });
                }
            }
            return to;
        }

        /// <summary>
        /// Unlike Map(object, object), a type mismatch here throws ArgumentException rather than
        /// InvalidOperationException.
        /// </summary>
        public override object Map(object from, Type toType)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            if (from.GetType() != FromType)
            {
                throw new ArgumentException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序支持的类型{1}不符。", from.GetType().FullName, FromType.FullName));
            }
            if (toType != ToType)
            {
                throw new ArgumentException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序支持的类型{1}不符。", toType.FullName, ToType.FullName));
            }
            DataTable table = from as DataTable;
            object to = null;
            if (IsArray)
            {
                // The array length equals the row count. For example, a table with 3 rows gives
                // Order[3], and Map then fills slots 0, 1 and 2.
                to = Activator.CreateInstance(toType, table.Rows.Count);
            }
            else if (IsCollection)
            {
                // The collection is created through its parameterless constructor and starts
                // empty; Map then calls Add once per row.
                to = Activator.CreateInstance(toType);
            }
            else
            {
                throw new InvalidOperationException(string.Format("无法将类型System.Data.DataTable转换至类型{0}。", toType.FullName.ToString()));
            }
            return Map(from, to);
        }
    } 
}
