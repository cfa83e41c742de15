/*
 * SQL access for the Signet_Annex attachment table. Search builds a filtered SELECT on a
 * connection. Add and Delete run on a caller-supplied OleDbCommand and replace its text and
 * parameters, so one command and its transaction can be reused across several calls, as the
 * business layer does. Statements start with Where 1=1 so that each optional filter can be
 * appended with And.
 */
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;

namespace Seal.SoftDog.Dal
{
    public class Signet_Annex
    {
        /// <summary>
        /// Shared instance used by the business classes. It stays null until some code assigns it,
        /// as the business Signet_Annex constructor does.
        /// </summary>
        public static Signet_Annex signetAnnex;


        /// <summary>
        /// 查找附件信息
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="CreateDateStart"></param>
        /// <param name="CreateDateEnd"></param>
        /// <param name="UsedId"></param>
        /// <param name="FileName"></param>
        /// <param name="Extension"></param>
        /// <param name="Size"></param>
        /// <returns></returns>
        public DataTable Search(OleDbConnection conn, DateTime CreateDateStart, DateTime CreateDateEnd, string UsedId = null, string FileName = null, string Extension = null, string Size = null)
        {
            StringBuilder selectomm = new StringBuilder("Select * From Signet_Annex Where 1=1");
            List<OleDbParameter> lop = new List<OleDbParameter>();
            // DateTime.MaxValue as start and DateTime.MinValue as end act as no-bound sentinels
            // and add no clause.
            if (CreateDateStart != DateTime.MaxValue)
            {
                selectomm.Append(" And CreateDate>=@CreateDateStart");
                // OleDb binds parameters by position, not by name, so each clause and its
                // parameter must be appended in the same order.
                lop.Add(OleDbExecute.MakeInParam("@CreateDateStart", OleDbType.Date, CreateDateStart));
            }
            if (CreateDateEnd != DateTime.MinValue)
            {
                selectomm.Append(" And CreateDate<=@CreateDateEnd");
                lop.Add(OleDbExecute.MakeInParam("@CreateDateEnd", OleDbType.Date, CreateDateEnd));
            }
            // Blank or whitespace filters are skipped, so with every filter absent the query
            // returns the whole table.
            if (!string.IsNullOrWhiteSpace(UsedId))
            {
                selectomm.Append(" And UsedId=@UsedId");
                // Fixed-length Char parameters are used: 32 characters for UsedId, 255 for
                // FileName and Extension, and 10 for Size.
                lop.Add(OleDbExecute.MakeInParam("@UsedId", OleDbType.Char, 32, UsedId));
            }
            if (!string.IsNullOrWhiteSpace(FileName))
            {
                selectomm.Append(" And FileName=@FileName");
                lop.Add(OleDbExecute.MakeInParam("@FileName", OleDbType.Char, 255, FileName));
            }
            if (!string.IsNullOrWhiteSpace(Extension))
            {
                selectomm.Append(" And Extension=@Extension");
                lop.Add(OleDbExecute.MakeInParam("@Extension", OleDbType.Char, 255, Extension));
            }
            if (!string.IsNullOrWhiteSpace(Size))
            {
                selectomm.Append(" And Size=@Size");
                lop.Add(OleDbExecute.MakeInParam("@Size", OleDbType.Char, 10, Size));
            }
            return OleDbExecute.ExecuteDataTable(conn, selectomm.ToString(), lop);
        }

        /// <summary>
        /// 添加信息
        /// </summary>
        /// <param name="comm"></param>
        /// <param name="annex"></param>
        /// <returns></returns>
        public bool Add(OleDbCommand comm, ModelAnnex annex)
        {
            // The order of the parameters added to lop must match the VALUES list, since OleDb
            // binds them by position.
            StringBuilder addsql = new StringBuilder("Insert Into Signet_Annex (UsedId,FileName,Extension,CreateDate,[Size]) Values(@UsedId,@FileName,@Extension,@CreateDate,@Size)");
            List<OleDbParameter> lop = new List<OleDbParameter>();
            lop.Add(OleDbExecute.MakeInParam("@UsedId", OleDbType.Char, 32, annex.UsedId));
            lop.Add(OleDbExecute.MakeInParam("@FileName", OleDbType.Char, 255, annex.FileName));
            lop.Add(OleDbExecute.MakeInParam("@Extension", OleDbType.Char, 255, annex.Extension));
            lop.Add(OleDbExecute.MakeInParam("@CreateDate", OleDbType.Date, annex.CreateDate));
            lop.Add(OleDbExecute.MakeInParam("@Size", OleDbType.Char, 10, annex.Size));
            comm.CommandText = addsql.ToString();
            // Clearing first matters because the same command is reused across calls in one
            // transaction; otherwise parameters from the previous statement would be bound as
            // well.
            comm.Parameters.Clear();
            comm.Parameters.AddRange(lop.ToArray());
            // True when at least one row was inserted; provider errors surface as exceptions from
            // ExecuteNonQuery.
            return comm.ExecuteNonQuery() > 0;
        }


        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="comm"></param>
        /// <param name="UsedId"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool Delete(OleDbCommand comm, string UsedId = null, string FileName = null)
        {
            StringBuilder deleteomm = new StringBuilder("Delete * From Signet_Annex Where 1=1");
            List<OleDbParameter> lop = new List<OleDbParameter>();
            // With both filters blank, the statement stays Delete * From Signet_Annex Where 1=1,
            // which removes every attachment row.
            if (!string.IsNullOrWhiteSpace(UsedId))
            {
                deleteomm.Append(" And UsedId=@UsedId");
                lop.Add(OleDbExecute.MakeInParam("@UsedId", OleDbType.Char, 32, UsedId));
            }
            if (!string.IsNullOrWhiteSpace(FileName))
            {
                deleteomm.Append(" And FileName=@FileName");
                lop.Add(OleDbExecute.MakeInParam("@FileName", OleDbType.Char, 255, FileName));
            }
            comm.CommandText = deleteomm.ToString();
            comm.Parameters.Clear();
            comm.Parameters.AddRange(lop.ToArray());
            int result = 0;
            result = comm.ExecuteNonQuery();
            // False when no row matched. Callers that delete before re-inserting ignore this
            // result, so an empty match is not an error there.
            return result > 0;
        }

    }
}
