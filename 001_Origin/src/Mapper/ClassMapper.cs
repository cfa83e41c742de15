/*
 * Copies member values from an object of one fixed class to an object of another fixed class by
 * matching public member names without regard to case. The constructor collects both sides'
 * members once through GetMembers. Each Map call checks the objects' exact types, then passes the
 * members from GetSource and Destination to the four-argument Map inherited from MapperBase.
 * Subclasses can override GetSource to build source members for each object instead of reusing the
 * cached ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Origin.Mapper
{
    public class ClassMapper : MapperBase
    {
        /// <summary>
        /// Leaves FromType, ToType, Source and Destination unset so that a subclass constructor can
        /// fill them itself.
        /// </summary>
        protected ClassMapper()
            : base()
        {

        }

        public ClassMapper(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            FromType = fromType;
            ToType = toType;
            // Members are read once here and reused by every Map call, so a mapper instance stays
            // bound to this type pair.
            Source = GetMembers(fromType);
            Destination = GetMembers(toType);
        }

        protected IDictionary<string, IMember> Source
        {
            get;
            set;
        }

        protected IDictionary<string, IMember> Destination
        {
            get;
            set;
        }

        protected IDictionary<string, IMember> GetMembers(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Keys ignore case, so a source member "Name" pairs with a destination member "NAME".
            // Two members that differ only in case collapse into one entry, and the later one
            // wins.
            IDictionary<string, IMember> retval = new Dictionary<string, IMember>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only plain read-write properties qualify. Indexers are skipped because their
                // getters need index arguments.
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    retval[property.Name] = new ClassMember(property);
                }
            }
            // Fields are added after properties, so a field whose name matches a property,
            // ignoring case, replaces that property's entry.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsInitOnly)
                {
                    retval[field.Name] = new ClassMember(field);
                }
            }
            return retval;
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
            // The check uses exact type equality, so an instance of a class derived from FromType
            // or ToType is rejected.
            if (from.GetType() != FromType)
            {
                throw new InvalidOperationException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序原始类型{1}不符。", from.GetType().FullName, FromType.FullName));
            }
            if (to.GetType() != ToType)
            {
                throw new InvalidOperationException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序目标类型{1}不符。", to.GetType().FullName, ToType.FullName));
            }
            return Map(from, to, GetSource(from), Destination);
        }

        /// <summary>
        /// 获取来源对象的成员，类的成员在构造时已取得。
        /// </summary>
        protected virtual IDictionary<string, IMember> GetSource(object from)
        {
            return Source;
        }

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
            if (toType != ToType)
            {
                throw new ArgumentException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序支持的类型{1}不符。", toType.FullName, ToType.FullName));
            }
            // Activator.CreateInstance needs a public parameterless constructor on the target type
            // and throws when there is none.
            return Map(from, Activator.CreateInstance(toType));
        }
    }
}
