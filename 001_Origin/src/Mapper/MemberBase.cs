/*
 * Base class for mapper members. MapperBase matches members by Name and converts values to Type
 * before calling SetVaue, and subclasses supply how a value is read from or written to a concrete
 * object.
 */
using System;
using System.Linq;

namespace Origin.Mapper
{
    public abstract class MemberBase : IMember
    {
        public abstract object GetValue(object from);

        public abstract void SetVaue(object to, object value);

        public string Name
        {
            get; 
            set;
        }


        public Type Type
        {
            get;
            set;
        }

        /// <summary>
        /// Example output: "[Price,Decimal,DataRowMember]". Type must be set first, because its
        /// Name is read here.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0},{1},{2}]", Name, Type.Name, this.GetType().Name);
        }
    }
}
