/*
 * Holds one record of a one-time seal use as get/set properties over private fields, with no
 * validation. DataPrintTable writes every field except OperatorName into one row of the Excel
 * history report.
 */
using System;

namespace SealCreatePassword.Model
{
    /// <summary>
    /// 历史一次性用印记录
    /// </summary>
    public class ModelSealDisposableHistory
    {
        /// <summary>
        /// Backing field names differ from the properties only in letter case; the string fields
        /// start as null.
        /// </summary>
        private string Sealid;
        /// <summary>
        /// 印章编号
        /// </summary>
        public string SealId
        {
            get { return Sealid; }
            set { Sealid = value; }
        }

        private string Sealcontent;
        /// <summary>
        /// 印章名称
        /// </summary>
        public string SealContent
        {
            get { return Sealcontent; }
            set { Sealcontent = value; }
        }

        private string SealTypename;
        /// <summary>
        /// 印章类型
        /// </summary>
        public string SealTypeName
        {
            get { return SealTypename; }
            set { SealTypename = value; }
        }

        private string Operatorname;
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperatorName
        {
            get { return Operatorname; }
            set { Operatorname = value; }
        }

        /// <summary>
        /// DateTime is a value type, so an unset DueTime or CreateTime is DateTime.MinValue, not
        /// null, and is written to the report as that value.
        /// </summary>
        private DateTime Duetime;
        /// <summary>
        /// 有效截止时间
        /// </summary>
        public DateTime DueTime
        {
            get { return Duetime; }
            set { Duetime = value; }
        }

        private string note;
        /// <summary>
        /// 备注
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        private DateTime Createtime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return Createtime; }
            set { Createtime = value; }
        }

    }
}
