/*
 * Describes one property or field of a data object as a database column. The constructor reads
 * everything from reflection once: the CLR type, the column name, the primary-key flag and the
 * length. GetValue then reads the member's value from a given object. Name defaults to the member
 * name unless a ColumnAttribute overrides it. When both MaxLengthAttribute and
 * FixedLengthAttribute are present, the fixed length wins. When neither is present, Length stays
 * 0.
 */
using System;
using System.Linq;
using System.Reflection;
using Origin.Validate;

namespace Origin.Data
{
    /// <summary>
    /// 表示数据库字段描述
    /// </summary>
    public class DbColumn : IDbColumn
    {
        /// <summary>
        /// 实例化数据库字段描述
        /// </summary>
        /// <param name="member">反射成员</param>
        public DbColumn(MemberInfo member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            Name = member.Name;
            Member = member;
            // Only properties and fields are accepted. Any other member kind, such as a method or
            // event, throws here, so Type is always set on a constructed instance.
            if (member is PropertyInfo)
            {
                Type = (member as PropertyInfo).PropertyType;
            }
            else if (member is FieldInfo)
            {
                Type = (member as FieldInfo).FieldType;
            }
            else
            {
                throw new InvalidOperationException(string.Format("不支持类型为{0}的成员初始化。", Member.MemberType.ToString()));
            }
            // GetCustomAttributes(false) skips inherited attributes. IsAssignableFrom lets
            // subclasses of the attribute match too. If several match, the first one returned is
            // used.
            ColumnAttribute column = member.GetCustomAttributes(false).FirstOrDefault(key => (typeof(ColumnAttribute).IsAssignableFrom(key.GetType()))) as ColumnAttribute;
            if (column != null)
            {
                Name = column.ColumnName;
            }
            // Primary is true whenever any PrimaryAttribute, or a subclass of it, is present, and
            // it keeps its default of false otherwise.
            if (member.GetCustomAttributes(false).FirstOrDefault(key => (typeof(PrimaryAttribute).IsAssignableFrom(key.GetType()))) != null)
            {
                Primary = true;
            }
            MaxLengthAttribute maxLength = member.GetCustomAttributes(false).FirstOrDefault(key => (typeof(MaxLengthAttribute).IsAssignableFrom(key.GetType()))) as MaxLengthAttribute;
            if (maxLength != null)
            {
                Length = maxLength.MaxLength;
            }
            // This check runs after the MaxLength one, so a member that carries both attributes
            // ends up with the fixed length.
            FixedLengthAttribute fixedLength = member.GetCustomAttributes(false).FirstOrDefault(key => (typeof(FixedLengthAttribute).IsAssignableFrom(key.GetType()))) as FixedLengthAttribute;
            if (fixedLength != null)
            {
                Length = fixedLength.Length;
            }
        }

        /// <summary>
        /// 获取或设置数据库字段名称
        /// </summary>
        public string Name 
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取或设置是否为数据库主键
        /// </summary>
        public bool Primary 
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取数据库字段长度
        /// </summary>
        public int Length
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取数据库字段成员信息
        /// </summary>
        public MemberInfo Member
        {
            get; 
            protected set;
        }

        /// <summary>
        /// 获取数据库字段类型
        /// </summary>
        public Type Type
        {
            get; 
            protected set;
        }

        /// <summary>
        /// 获取数据访问对象值
        /// </summary>
        /// <param name="model">数据访问对象</param>
        /// <returns>返回数据访问对象值</returns>
        public virtual object GetValue(object model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            // Member is a PropertyInfo or FieldInfo after construction. The final throw is reached
            // only if a subclass assigns some other kind of member through the protected setter.
            if (Member is PropertyInfo)
            {
                return (Member as PropertyInfo).GetValue(model, null);
            }
            if (Member is FieldInfo)
            {
                return (Member as FieldInfo).GetValue(model);
            }
            throw new InvalidOperationException(string.Format("不支持类型为{0}的成员数据获取。", Member.MemberType.ToString()));
        }
    }
}
