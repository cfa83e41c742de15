/*
 * Wraps one public property or field so that a mapper can read and write it through the IMember
 * shape. GetValue and SetVaue each branch on whether the wrapped member is a PropertyInfo or a
 * FieldInfo.
 */
using System;
using System.Reflection;

namespace Origin.Mapper
{
    public class ClassMember : MemberBase
    {
        public ClassMember(MemberInfo member)
            : base()
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            Member = member;
            Name = member.Name;
            // Any member that is not a PropertyInfo is cast to FieldInfo, so passing some other
            // MemberInfo, such as a method, throws InvalidCastException.
            Type = member is PropertyInfo ? ((PropertyInfo)member).PropertyType : ((FieldInfo)member).FieldType;
        }

        public MemberInfo Member
        {
            get;
            set;
        }

        public override object GetValue(object from)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (Member is PropertyInfo)
            {
                // The null argument means no index values, which suits the non-indexed properties
                // that ClassMapper selects.
                return ((PropertyInfo)Member).GetValue(from, null);
            }
            return ((FieldInfo)Member).GetValue(from);
        }

        public override void SetVaue(object to, object value)
        {
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            if (Member is PropertyInfo)
            {
                ((PropertyInfo)Member).SetValue(to, value, null);
            }
            else
            {
                ((FieldInfo)Member).SetValue(to, value);
            }
        }
    }
}
