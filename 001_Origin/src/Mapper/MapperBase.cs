/*
 * Base class for all mappers. It holds the source and target types and provides the shared
 * name-matching copy and value conversion. The protected Map walks the source members, looks each
 * name up in the destination members, reads the value, converts it with Convent to the destination
 * member's Type and writes it. Source members with no counterpart are skipped, and destination
 * members without a source keep their current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Origin.Mapper
{
    public abstract class MapperBase : IMapper
    {
        public abstract object Map(object from, object to);

        public abstract object Map(object from, Type toType);

        public Type FromType
        {
            get; 
            protected set;
        }

        public Type ToType
        {
            get; 
            protected set;
        }

        /// <summary>
        /// Name lookup follows the destination dictionary's own key comparison. The same target
        /// object is returned, so callers may either use the return value or keep their own
        /// reference.
        /// </summary>
        protected virtual object Map(object from, object to, IDictionary<string, IMember> source, IDictionary<string, IMember> destination)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            foreach (IMember item in source.Values)
            {
                if (destination.ContainsKey(item.Name))
                {
                    object value = item.GetValue(from);
                    destination[item.Name].SetVaue(to, this.Convent(value, destination[item.Name].Type));
                }
            }
            return to;
        }

        protected virtual object Convent(object from, Type toType)
        {
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            // For null or DBNull, reference and interface targets get null and value types get
            // their default; for example, int gives 0, and int? gives null, because creating a
            // Nullable instance yields null. Any other kind of target type throws.
            if (from == null || from == DBNull.Value)
            {
                if (toType.IsClass || toType.IsInterface)
                {
                    return null;
                }
                if (toType.IsValueType)
                {
                    return Activator.CreateInstance(toType); 
                }
                throw new InvalidOperationException(string.Format("无法将null转换为{0}类型。" , toType.FullName));
            }
            Type fromType = from.GetType();
            // A value that is already the target type or assignable to it, such as a string going
            // to an object member, is returned unchanged.
            if (fromType == toType || toType.IsAssignableFrom(fromType))
            {
                return from;
            }            
            // Nullable targets are unwrapped for the numeric path, so int? is handled as int.
            Type target = Nullable.GetUnderlyingType(toType) ?? toType;
            // Convert.ChangeType checks range; for example, a long of 3000000000 sent to an int
            // member throws OverflowException. Decimal is not primitive, so it skips this branch
            // and goes to the TypeConverter checks.
            if (fromType.IsPrimitive && (target.IsPrimitive || target.IsEnum))
            {
                // Numbers such as SQLite's Int64 fill int, int? and enum members.
                return target.IsEnum ? Enum.ToObject(target, from) : System.Convert.ChangeType(from, target);
            }
            // The source type's converter is tried first, then the target's. For example, "12"
            // going to int: the string converter cannot convert to int, but the int converter can
            // convert from string and yields 12.
            TypeConverter converter = TypeDescriptor.GetConverter(fromType);
            if (converter != null && converter.CanConvertTo(toType))
            {
                return converter.ConvertTo(from, toType); 
            }
            converter = TypeDescriptor.GetConverter(toType);
            if (converter != null && converter.CanConvertFrom(fromType))
            {
                return converter.ConvertFrom(from); 
            }
            throw new InvalidOperationException(string.Format("无法将类型{0}转换至类型{1}。", fromType.FullName, toType.FullName));
        }

        /// <summary>
        /// Yields the same "[FromFullName,ToFullName]" text that Mapping uses as its cache key.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0},{1}]", FromType.FullName, ToType.FullName);
        }
    }
}
