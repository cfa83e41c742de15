/*
 * Loads dictionary tables into four static lists and keeps them current. The constructor installs
 * a Dal.CodeShare in that class's static field and then calls Init. Init finds every property
 * whose name contains "CODE" and loads the table of the same name through GetCode. GetName and
 * GetValue translate between a code number and its text within one list. The Add_ methods pick a
 * number when none is given, AddCode and Delete write through the Dal, and both reload every list
 * afterwards.
 */
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.Dal;
using Seal.SoftDog.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;

namespace Seal.SoftDog.BLL
{
    /// <summary>
    /// 字典业务类
    /// </summary>
    public class CodeShare
    {
        /// <summary>
        /// 字典实体
        /// </summary>
        public static CodeShare codeInfo;

        public CodeShare()
        {
            // Must come before Init, because GetCode reads Dal.CodeShare.codeTable; each new
            // instance replaces that shared object.
            Seal.SoftDog.Dal.CodeShare.codeTable = new Seal.SoftDog.Dal.CodeShare();
            this.Init();
        }

        /// <summary>
        /// 初始化属性
        /// </summary>
        private void Init()
        {
            // GetProperties() with no flags also returns public static properties, so the four
            // static CODE_ lists match here. The property name is used directly as the table name,
            // so CODE_User is loaded from table CODE_User. A failing load throws out of the
            // constructor.
            PropertyInfo[] properties = this.GetType().GetProperties();
            foreach (PropertyInfo info in properties)
            {
                if (info.Name.Contains("CODE"))
                {
                    info.SetValue(this, this.GetCode(info.Name), null);
                }
            }
        }
        #region  属性
        /// <summary>
        /// 字典CODE_SignetType
        /// </summary>
        public static List<NameValueComment> CODE_SignetType { get; set; }
        /// <summary>
        /// CODE_Custodian
        /// </summary>
        public static List<NameValueComment> CODE_Custodian { get; set; }
        /// <summary>
        /// CODE_Section
        /// </summary>
        public static List<NameValueComment> CODE_Section { get; set; }
        /// <summary>
        /// CODE_User
        /// </summary>
        public static List<NameValueComment> CODE_User { get; set; }
        #endregion


        /// <summary>
        /// 列表转化为字典
        /// </summary>
        /// <param name="signets"></param>
        /// <returns></returns>
        public List<NameValueComment> GetSignet(List<SignetSimple> signets)
        {
            // Null input returns null; an empty list returns an empty result.
            if (signets == null) { return null; }

            List<NameValueComment> result = new List<NameValueComment>();

            foreach (SignetSimple ss in signets)
            {
                // SignetId becomes the code number and SignetContent the display text.
                result.Add(new NameValueComment() { Value = ss.SignetId, Name = ss.SignetContent });
            }

            return result;
        }
        /// <summary>
        /// 通过字典编号得到字典内容
        /// </summary>
        /// <param name="CodeName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetName(string CodeName, string value)
        {
            List<NameValueComment> currentNameValueCodeList = new List<NameValueComment>();

            // An unrecognised CodeName keeps the empty list, so the lookup below throws the
            // not-found exception. A recognised name whose static list was never loaded passes
            // null to the query, which then throws.
            switch (CodeName)
            {
                case "SignetType":
                    currentNameValueCodeList = CodeShare.CODE_SignetType;
                    break;
                case "Custodian":
                    currentNameValueCodeList = CodeShare.CODE_Custodian;
                    break;
                case "Section":
                    currentNameValueCodeList = CodeShare.CODE_Section;
                    break;
                case "User":
                    currentNameValueCodeList = CodeShare.CODE_User;
                    break;
            }

            // Exact, case-sensitive match on the number. Values loaded by GetCode are never null,
            // because they come from ToString.
            IEnumerable<NameValueComment> names = from code in currentNameValueCodeList
                                                  where code.Value.Equals(value)
                                                  select code;
            if (names.Count<NameValueComment>() > 0)
            {
                // Returns only the first match; with duplicate numbers, that is the earliest one
                // in the order the table was loaded.
                foreach (NameValueComment code in names)
                {
                    return code.Name;
                }
            }
            else
            {
                // Missing numbers are reported as an exception, not as an empty result.
                throw new Exception(string.Format("编号[{0}]在字典中不存在或已删除", value));
            }

            return string.Empty;
        }

        /// <summary>
        /// 通过字典内容得到字典编号
        /// </summary>
        /// <param name="CodeName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetValue(string CodeName, string name)
        {
            List<NameValueComment> currentNameValueCodeList = new List<NameValueComment>();

            switch (CodeName)
            {
                case "SignetType":
                    currentNameValueCodeList = CodeShare.CODE_SignetType;
                    break;
                case "Custodian":
                    currentNameValueCodeList = CodeShare.CODE_Custodian;
                    break;
                case "Section":
                    currentNameValueCodeList = CodeShare.CODE_Section;
                    break;
                case "User":
                    currentNameValueCodeList = CodeShare.CODE_User;
                    break;
            }

            // Reverse lookup by exact display text, with the same rules as GetName: the first
            // match wins and a missing text throws.
            IEnumerable<NameValueComment> names = from code in currentNameValueCodeList
                                                  where code.Name == name
                                                  select code;
            if (names.Count<NameValueComment>() > 0)
            {
                foreach (NameValueComment code in names)
                {
                    return code.Value;
                }
            }
            else
            {
                throw new Exception(string.Format("内容[{0}]在字典中不存在或已删除", name));
            }

            return string.Empty;
        }


        #region  添加字典

        /// <summary>
        /// 增加字典 - 签章类型 - SignetType
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public bool Add_SignetType(string name, string value = null, string comment = null)
        {
            // When no number is given, the next one is derived from the last list entry. For
            // example, entries "1", "2", "7" give "8", and an empty or unloaded list gives "1".
            // GetCode orders rows numerically by BH, so the last entry is the largest. A
            // non-numeric last value makes int.Parse throw. An explicit value is passed on as is,
            // with no duplicate check here.
            if (string.IsNullOrWhiteSpace(value))
            {
                if (CODE_SignetType == null || CODE_SignetType.Count < 1)
                {
                    value = "1";
                }
                else
                {
                    value = (int.Parse(CODE_SignetType[CODE_SignetType.Count - 1].Value) + 1).ToString();
                }
            }

            NameValueComment code = new NameValueComment();
            code.Name = name;
            code.Value = value;
            code.Comment = comment;
            // The table name matches the property name, so the reload that AddCode triggers
            // refreshes this same list.
            return this.AddCode("CODE_SignetType", code);
        }

        /// <summary>
        /// 增加字典 - 保管人 - Custodian
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public bool Add_Custodian(string name, string value = null, string comment = null)
        {
            // Same numbering rule as Add_SignetType, applied to CODE_Custodian.
            if (string.IsNullOrWhiteSpace(value))
            {
                if (CODE_Custodian == null || CODE_Custodian.Count < 1)
                {
                    value = "1";
                }
                else
                {
                    value = (int.Parse(CODE_Custodian[CODE_Custodian.Count - 1].Value) + 1).ToString();
                }
            }

            NameValueComment code = new NameValueComment();
            code.Name = name;
            code.Value = value;
            code.Comment = comment;
            return this.AddCode("CODE_Custodian", code);
        }

        /// <summary>
        /// 增加字典 - 科室 - Section
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public bool Add_Section(string name, string value = null, string comment = null)
        {
            // Same numbering rule as Add_SignetType, applied to CODE_Section.
            if (string.IsNullOrWhiteSpace(value))
            {
                if (CODE_Section == null || CODE_Section.Count < 1)
                {
                    value = "1";
                }
                else
                {
                    value = (int.Parse(CODE_Section[CODE_Section.Count - 1].Value) + 1).ToString();
                }
            }

            NameValueComment code = new NameValueComment();
            code.Name = name;
            code.Value = value;
            code.Comment = comment;
            return this.AddCode("CODE_Section", code);
        }

        /// <summary>
        /// 增加字典 - 用户 - User
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public bool Add_User(string name, string value = null, string comment = null)
        {
            // Same numbering rule as Add_SignetType, applied to CODE_User.
            if (string.IsNullOrWhiteSpace(value))
            {
                if (CODE_User == null || CODE_User.Count < 1)
                {
                    value = "1";
                }
                else
                {
                    value = (int.Parse(CODE_User[CODE_User.Count - 1].Value) + 1).ToString();
                }
            }

            NameValueComment code = new NameValueComment();
            code.Name = name;
            code.Value = value;
            code.Comment = comment;
            return this.AddCode("CODE_User", code);
        }


        #endregion


        /// <summary>
        /// 字典
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<NameValueComment> GetCode(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new Exception("字典表的名称为空！");
            }

            // Uses the shared connection from Connection. Disposing it at the end of this block
            // leaves it closed, and the next GetConnection call reopens it.
            using (OleDbConnection conn = Connection.GetConnection)
            {
                List<NameValueComment> currentCodeList = new List<NameValueComment>();
                // Columns map as BH to Value, MC to Name and SM to Comment. A database null
                // converts to an empty string through ToString.
                DataTable table = Seal.SoftDog.Dal.CodeShare.codeTable.GetCode(conn, tableName);
                // A null table gives an empty list rather than null, so lookups on it throw
                // not-found instead of a null error.
                if (table != null)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        NameValueComment code = new NameValueComment();
                        code.Value = table.Rows[i]["BH"].ToString();
                        code.Name = table.Rows[i]["MC"].ToString();
                        code.Comment = table.Rows[i]["SM"].ToString();
                        currentCodeList.Add(code);
                    }
                }
                return currentCodeList;
            }
        }

        /// <summary>
        /// 增加字典
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool AddCode(string tableName, NameValueComment code)
        {
            // A table name, the code object, its Value and its Name are all required; Comment may
            // be null.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new Exception("字典表名称为空！");
            }
            if (code == null)
            {
                throw new Exception("字典的基本信息为空！");
            }
            if (string.IsNullOrWhiteSpace(code.Value))
            {
                throw new Exception("字典的值为空！");
            }

            if (string.IsNullOrWhiteSpace(code.Name))
            {
                throw new Exception("字典的内容为空！");
            }

            // Works on its own connection built from the connection string, not on the shared one,
            // and disposes it at the end.
            using (OleDbConnection conn = new OleDbConnection(Connection.GetConnectionString))
            {
                bool result = Seal.SoftDog.Dal.CodeShare.codeTable.AddCode(conn, tableName, code);
                //刷新字典
                this.Init();
                return result;
            }
        }

        /// <summary>
        /// 设置字典
        /// </summary>
        public void SetCODE()
        {
            // Reloads every CODE_ list from the database on demand.
            this.Init();
        }

        /// <summary>
        /// 删除字典
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Delete(string tableName, string value = null)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new Exception("字典表类型不能为空！");
            }

            using (OleDbConnection conn = Connection.GetConnection)
            {
                // A null or blank value deletes every row in the table; a given value deletes only
                // rows with that BH. The lists are then reloaded.
                bool result = Seal.SoftDog.Dal.CodeShare.codeTable.DeleteCode(conn, tableName, value);
                //刷新字典
                this.Init();
                return result;
            }
        }
    }
}
