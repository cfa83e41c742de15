/*
 * Maps one DataRow onto an object of the target type. The constructor fixes FromType to DataRow
 * and builds the destination member set once from the target type. Each Map call builds a fresh
 * source member set from the row's own table columns. It then hands both sets to the base
 * name-matching Map, which copies every column that has a same-named destination member.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Origin.Mapper
{
    public class DataRowMapper : ClassMapper
    {
        /// <summary>
        /// Parameterless constructor for subclasses such as DataTableMapper, which set FromType,
        /// ToType and Destination themselves.
        /// </summary>
        protected DataRowMapper()
            : base()
        { 
        
        }

        public DataRowMapper(Type toType)
        {
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            FromType = typeof(DataRow);
            ToType = toType;
            Destination = GetMembers(toType);
        }

        /// <summary>
        /// Builds one DataRowMember per column of the row's table. Keys are compared
        /// case-insensitively, so a column "NAME" lines up with a destination member "Name" during
        /// matching.
        /// </summary>
        protected IDictionary<string, IMember> GetMembers(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }
            IDictionary<string, IMember> retval = new Dictionary<string, IMember>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn column in row.Table.Columns)
            {
                // If two columns differ only in case, the later column replaces the earlier one
                // instead of letting Add throw a duplicate-key exception.
                if (retval.ContainsKey(column.ColumnName))
                {
                    retval.Remove(column.ColumnName);
                }
                retval.Add(column.ColumnName, new DataRowMember(column));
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
            // Both checks compare exact types, so an instance of a subclass of DataRow or of the
            // target type is rejected.
            if (from.GetType() != FromType)
            {
                throw new InvalidOperationException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序原始类型不符。", from.GetType().FullName, FromType.FullName));
            }
            if (to.GetType() != ToType)
            {
                throw new InvalidOperationException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序目标类型不符。", to.GetType().FullName, ToType.FullName));
            }
            // Source members are rebuilt on every call because rows passed to the same mapper may
            // come from tables with different columns.
            IDictionary<string, IMember> source = GetMembers(from as DataRow);
            return Map(from, to, source, Destination);
        }
    }
}
