/*
 * Data access for seal-use records in Signet_Use: a filtered search, an insert, a partial update,
 * a latest-record lookup and a delete. Search and GetLastRecord go through OleDbExecute on a
 * connection the caller supplies. Add, Update and Delete take an OleDbCommand the caller prepared,
 * replace its text and parameters and run it directly, so the caller controls the connection and
 * transaction. Optional filters and fields are added only when given, and each placeholder is
 * appended together with its parameter so that positional binding stays aligned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.Model;
using System.Data.OleDb;
using System.Data;
namespace Seal.SoftDog.Dal
{
    public class Signet_Use
    {
        public static Signet_Use signet_Record;

        /// <summary>
        /// 查询信息
        /// </summary>
        /// <returns></returns>
        public DataTable Search(OleDbConnection conn,DateTime sealDateStart,DateTime sealDateEnd, string UsedId = null,
                        string SignetId = null, string SendToUnits = null,
                        string SealReason = null, string SealNumber = null,
                        string UseSection = null, string SignetCustodian = null, string SignetUser = null)
                        
        {

            // The four INNER JOINs turn codes into display names, so a record whose type, section,
            // custodian or user code has no matching CODE_ row is left out; the subquery adds an
            // attachment count per record, and "Where 1=1" lets every filter below begin with "
            // And".
            StringBuilder commString = new StringBuilder("SELECT Signet_Use.*, (SELECT COUNT(*) FROM Signet_Annex WHERE Signet_Annex.UsedId=Signet_Use.UsedId) AS AnnexNumber,CODE_SignetType.MC AS SignetTypeName,CODE_Section.MC AS SectionName,CODE_Custodian.MC AS CustodianName,CODE_User.MC AS UserName FROM (((Signet_Use INNER JOIN CODE_SignetType ON Signet_Use.SignetType = CODE_SignetType.BH) INNER JOIN CODE_Section ON Signet_Use.UseSection = CODE_Section.BH) INNER JOIN CODE_Custodian ON Signet_Use.SignetCustodian = CODE_Custodian.BH) INNER JOIN CODE_User ON Signet_Use.SignetUser = CODE_User.BH Where 1=1");

            List<OleDbParameter> param = new List<OleDbParameter>();


            // The date bounds use sentinels: DateTime.MaxValue as the start drops the lower bound
            // and DateTime.MinValue as the end drops the upper bound, so passing MaxValue and
            // MinValue searches all dates.
            if (sealDateStart != DateTime.MaxValue)
            {
                commString.Append(" And SealDate>=@SealDateStart");
                param.Add(OleDbExecute.MakeInParam("@SealDateStart", OleDbType.Date, sealDateStart));
            }

            if (sealDateEnd != DateTime.MinValue)
            {
                commString.Append(" And SealDate<=@SealDateEnd");
                param.Add(OleDbExecute.MakeInParam("@SealDateEnd", OleDbType.Date, sealDateEnd));
            }

            if (!string.IsNullOrWhiteSpace(UsedId))
            {
                commString.Append(" And UsedId=@UsedId");
                param.Add(OleDbExecute.MakeInParam("@UsedId", OleDbType.Char, 32, UsedId));
            }

            if (!string.IsNullOrWhiteSpace(SignetId))
            {
                commString.Append(" And SignetId=@SignetId");
                param.Add(OleDbExecute.MakeInParam("@SignetId", OleDbType.Char, 13, SignetId));
            }

            if (!string.IsNullOrWhiteSpace(SendToUnits))
            {
                commString.Append(" And SendToUnits like @SendToUnits");
                // Wrapping the text in % makes a substring match, e.g. "abc" becomes "%abc%".
                param.Add(OleDbExecute.MakeInParam("@SendToUnits", OleDbType.Char, 255,"%"+SendToUnits+"%"));
            }

            if (!string.IsNullOrWhiteSpace(SealReason))
            {
                commString.Append(" And SealReason like @SealReason");
                param.Add(OleDbExecute.MakeInParam("@SealReson", OleDbType.Char, 255,"%"+SealReason+"%"));
            }
            
            if (!string.IsNullOrWhiteSpace(SealNumber))
            {
                commString.Append(" And SealNumber=@SealNumber");
                // int.Parse throws FormatException for text that is not a whole number, e.g. "3a",
                // and OverflowException outside the Int32 range.
                param.Add(OleDbExecute.MakeInParam("@SealNumber", OleDbType.Integer, int.Parse(SealNumber)));
            }

            if (!string.IsNullOrWhiteSpace(UseSection))
            {
                commString.Append(" And UseSection=@UseSection");
                param.Add(OleDbExecute.MakeInParam("@UseSection", OleDbType.Char, 6,UseSection));
            }

            if (!string.IsNullOrWhiteSpace(SignetCustodian))
            {
                commString.Append(" And SignetCustodian=@SignetCustodian");
                param.Add(OleDbExecute.MakeInParam("@SignetCustodian", OleDbType.Char, 6,SignetCustodian));
            }

            if (!string.IsNullOrWhiteSpace(SignetUser))
            {
                commString.Append(" And SignetUser=@SignetUser");
                param.Add(OleDbExecute.MakeInParam("@SignetUser", OleDbType.Char, 6,SignetUser));
            }

            //排序方式
            commString.Append(" Order By SealDate");
            // Rows come back in ascending SealDate order; conn stays with the caller, and
            // OleDbExecute opens it if it is closed but does not close it.
            return OleDbExecute.ExecuteDataTable(conn, commString.ToString(), param);
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool Add(OleDbCommand comm, ModelSignet_Use record)
        {
            // The parameters below are added in the same order as this column list, because OLE DB
            // binds them by position.
            StringBuilder commString = new StringBuilder("Insert Into Signet_Use (UsedId,SealDate,SignetId,SignetContent,SignetType,SendToUnits,SealReason,SealNumber,UseSection,SignetCustodian,SignetUser)Values(@UsedId,@SealDate,@SignetId,@SignetContent,@SignetType,@SendToUnits,@SealReason,@SealNumber,@UseSection,@SignetCustodian,@SignetUser) ");

            List<OleDbParameter> param = new List<OleDbParameter>();
            param.Add(OleDbExecute.MakeInParam("@UsedId", OleDbType.Char, 32, record.UsedId));
            param.Add(OleDbExecute.MakeInParam("@SealDate", OleDbType.Date, record.SealDate));
            param.Add(OleDbExecute.MakeInParam("@SignetId", OleDbType.Char, 13, record.SignetId));
            param.Add(OleDbExecute.MakeInParam("@SignetType", OleDbType.Char, 200, record.SignetContent));
            param.Add(OleDbExecute.MakeInParam("@SignetType", OleDbType.Char, 6,record.SignetType));
            param.Add(OleDbExecute.MakeInParam("@SendToUnits", OleDbType.Char, 255, record.SendToUnits));
            param.Add(OleDbExecute.MakeInParam("@SealReason", OleDbType.Char, 255,record.SealReason));
            param.Add(OleDbExecute.MakeInParam("@SealNumber", OleDbType.Char, 3,record.SealNumber));
            param.Add(OleDbExecute.MakeInParam("@UseSection", OleDbType.Char, 6,record.UseSection));
            param.Add(OleDbExecute.MakeInParam("@SignetCustodian", OleDbType.Char, 6,record.SignetCustodian));
            param.Add(OleDbExecute.MakeInParam("@SignetUser", OleDbType.Char, 6,record.SignetUser));

            comm.CommandText = commString.ToString();
            // Clearing first drops parameters left over from an earlier statement, so one command
            // can run several of these methods in turn.
            comm.Parameters.Clear();
            comm.Parameters.AddRange(param.ToArray());
            // True when at least one row was inserted.
            return comm.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// 编辑一条记录
        /// </summary>
        /// <returns></returns>
        public bool Update(OleDbCommand comm, DateTime sealDate,string UsedId,
                        string SignetType = null, string SendToUnits = null,
                        string SealReason = null, string SealNumber = null,
                        string UseSection = null, string SignetCustodian = null, string SignetUser = null)
        {
            // SealDate is appended without a leading comma and every other field with one, so the
            // SET list is valid as built whenever a date is given.
            StringBuilder commString = new StringBuilder("Update Signet_Use Set");

            List<OleDbParameter> param = new List<OleDbParameter>();
            // DateTime.MaxValue means SealDate is left unchanged.
            if (sealDate != DateTime.MaxValue)
            {
                commString.Append(" SealDate=@SealDate");
                param.Add(OleDbExecute.MakeInParam("@SealDate", OleDbType.Date, sealDate));
            }

            if (!string.IsNullOrWhiteSpace(SignetType))
            {
                commString.Append(" , SignetType=@SignetType");
                param.Add(OleDbExecute.MakeInParam("@SignetType", OleDbType.Char, 6, SignetType));
            }

            if (!string.IsNullOrWhiteSpace(SendToUnits))
            {
                commString.Append(" , SendToUnits=@SendToUnits");
                param.Add(OleDbExecute.MakeInParam("@SendToUnits", OleDbType.Char, 255,SendToUnits));
            }

            if (!string.IsNullOrWhiteSpace(SealReason))
            {
                commString.Append(", SealReason=@SealReason");
                param.Add(OleDbExecute.MakeInParam("@SealReason", OleDbType.Char, 255, SealReason));
            }
            
            if (!string.IsNullOrWhiteSpace(SealNumber))
            {
                commString.Append(", SealNumber=@SealNumber");
                param.Add(OleDbExecute.MakeInParam("@SealNumber", OleDbType.Char, 3, SealNumber));
            }

            if (!string.IsNullOrWhiteSpace(UseSection))
            {
                commString.Append(", UseSection=@UseSection");
                param.Add(OleDbExecute.MakeInParam("@UseSection", OleDbType.Char, 6,UseSection));
            }

            if (!string.IsNullOrWhiteSpace(SignetCustodian))
            {
                commString.Append(", SignetCustodian=@SignetCustodian");
                param.Add(OleDbExecute.MakeInParam("@SignetCustodian", OleDbType.Char, 6,SignetCustodian));
            }

            if (!string.IsNullOrWhiteSpace(SignetUser))
            {
                commString.Append(", SignetUser=@SignetUser");
                param.Add(OleDbExecute.MakeInParam("@SignetUser", OleDbType.Char, 6,SignetUser));
            }

            //不改盖章日期时，去掉第一个字段前的逗号
            commString.Replace("Set ,", "Set").Replace("Set,", "Set");
            // Trace with sealDate = MaxValue and only SignetType given: the text is "Update
            // Signet_Use Set , SignetType=@SignetType", the Replace above makes it "Set
            // SignetType=@SignetType", and this WHERE clause follows. At least one field must be
            // supplied, or the SET list is empty and the statement cannot run.
            commString.Append(" Where UsedId=@UsedId");
            // UsedId goes last to match its placeholder at the end; a null id becomes DBNull,
            // UsedId = NULL matches no row, and the method returns false.
            param.Add(OleDbExecute.MakeInParam("@UsedId", OleDbType.Char, 32, (object)UsedId ?? DBNull.Value));
            comm.CommandText = commString.ToString();

            comm.Parameters.Clear();
            comm.Parameters.AddRange(param.ToArray());
            return comm.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// 获取最后一条记录
        /// </summary>
        /// <returns></returns>
        public DataRow GetLastRecord(OleDbConnection conn)
        {
            // Picks the newest record by SealDate; ExecuteDataRow returns null when the table is
            // empty.
            StringBuilder commString = new StringBuilder("SELECT TOP 1 * FROM  Signet_Use  ORDER BY  SealDate  DESC;");
            return OleDbExecute.ExecuteDataRow(conn, commString.ToString(), null);
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <returns></returns>
        public bool Delete(OleDbCommand comm, string usedId)
        {
            string commString = "Delete * From Signet_Use Where UsedId=@UsedId";
            comm.CommandText = commString;
            comm.Parameters.Clear();
            // A null id is sent as DBNull and matches no row, so nothing is removed.
            comm.Parameters.Add(OleDbExecute.MakeInParam("@UsedId", OleDbType.Char, 32, (object)usedId ?? DBNull.Value));
            // False also when no record has that id.
            return comm.ExecuteNonQuery() > 0;
        }
    }
}
