/*
 * Wraps one DataColumn as a mapper member. The member takes its name from the column name and its
 * type from the column's DataType. Reads and writes go through the row's indexer by that name, so
 * the member works with any row whose table has a column of that name.
 */
using System;
using System.Data;
using System.Linq;

namespace Origin.Mapper
{
    public class DataRowMember : MemberBase
    {
        public DataRowMember(DataColumn column)
            : base()
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }
            Column = column;
            Name = column.ColumnName;
            Type = column.DataType;
        }

        public DataColumn Column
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
            // Only DataRow sources are accepted; any other object throws ArgumentException.
            if (!(from is DataRow))
            {
                throw new ArgumentException("无法将参数from转换为System.Data.DataRow。", "from");
            }
            DataRow row = from as DataRow;
            // The lookup uses the row's own table by name, not the stored Column. A row whose
            // table lacks the column yields null, and Convent later turns that into null or a
            // default value.
            if (row.Table.Columns.Contains(Name))
            {
                // For a database null the indexer returns DBNull.Value, which MapperBase.Convent
                // treats the same as null.
                return row[Name];
            }
            return null;
        }

        public override void SetVaue(object to, object value)
        {
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            if (!(to is DataRow))
            {
                throw new ArgumentException("无法将参数to转换为System.Data.DataRow。");
            }
            DataRow row = to as DataRow;
            // Writing to a row whose table has no column of this name does nothing, and no error
            // is raised.
            if (row.Table.Columns.Contains(Name))
            {
                row[Name] = value;
            }
        }
    }
}
