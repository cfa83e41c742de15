/*
 * Carries one seal usage record between database rows and the business methods; every property is
 * a plain field-backed get and set with no checks. Signet_Use.Add requires a nonblank UsedId and
 * passes the whole model to the data layer. Update sends every field except SignetId,
 * SignetContent and AnnexNumber. GetSignetRecord fills every field except AnnexNumber from a row,
 * and GetLastRecord additionally leaves SignetId and SignetContent unset.
 */
using System;

namespace Seal.SoftDog.Model
{
    /// <summary>
    ///  印章基本信息封装类
    /// </summary>
    public class ModelSignet_Use
    {
        /// <summary>
        /// 使用记录编号
        /// </summary>
        private string usedId;
        /// <summary>
        /// 使用记录编号
        /// </summary>
        public string UsedId 
        {
            // UsedId is the key: Add and Update reject a blank one, and Add deletes any record and
            // attachments with the same UsedId before inserting. Rows read back through an as
            // string cast leave it null for DBNull.
            get 
            {
                return this.usedId;
            }
            set
            {
                this.usedId = value;
            }
        }

        /// <summary>
        /// 盖章时间
        /// </summary>
        private DateTime sealDate;
        /// <summary>
        /// 盖章时间
        /// </summary>
        public DateTime SealDate 
        {
            // When unset this holds default(DateTime), which is DateTime.MinValue; the read paths
            // fill it with DateTime.Parse of the cell text.
            get
            {
                return this.sealDate;
            }
            set
            {
                this.sealDate = value;
            }
        }

        /// <summary>
        /// 印章编号
        /// </summary>
        private string signetId;
        /// <summary>
        /// 印章编号
        /// </summary>
        public string SignetId 
        {
            // Filled only by GetSignetRecord, and set to null for DBNull. Update does not send it,
            // so changing it on an existing record has no effect there.
            get
            {
                return this.signetId;
            }
            set
            {
                this.signetId = value;
            }
        }

        /// <summary>
        /// 印章内容
        /// </summary>
        private string signetContent;
        /// <summary>
        /// 印章内容
        /// </summary>
        public string SignetContent
        {
            // Handled the same way as SignetId: filled only by GetSignetRecord and left out of
            // Update.
            get
            {
                return this.signetContent;
            }
            set
            {
                this.signetContent = value;
            }
        }

        /// <summary>
        /// 印章种类
        /// </summary>
        private string signetType;
        /// <summary>
        /// 印章种类
        /// </summary>
        public string SignetType 
        {
            // On read-back, this and the other text fields below come from ToString, so DBNull
            // becomes an empty string rather than null.
            get
            {
                return this.signetType;
            }
            set
            {
                this.signetType = value;
            }
        }

        /// <summary>
        /// 送交单位
        /// </summary>
        private string sendToUnits;
        /// <summary>
        /// 送交单位
        /// </summary>
        public string SendToUnits
        {
            get
            {
                return this.sendToUnits;
            }
            set
            {
                this.sendToUnits = value;
            }
        }

        /// <summary>
        /// 盖章原因
        /// </summary>
        private string sealReason;
        /// <summary>
        /// 盖章原因
        /// </summary>
        public string SealReason 
        {
            get
            {
                return this.sealReason;
            }
            set
            {
                this.sealReason = value;
            }
        }

        /// <summary>
        /// 盖章数量
        /// </summary>
        private string sealNumber;
        /// <summary>
        /// 盖章数量
        /// </summary>
        public string SealNumber
        {
            // Kept as text rather than a number, and Signet_Use.Search filters it as a string too.
            get
            {
                return this.sealNumber;
            }
            set
            {
                this.sealNumber = value;
            }
        }

        /// <summary>
        /// 用章部门
        /// </summary>
        private string useSection;
        /// <summary>
        /// 用章部门
        /// </summary>
        public string UseSection
        {
            // UseSection, SignetCustodian and SignetUser are each also filters of the same name in
            // Signet_Use.Search.
            get
            {
                return this.useSection;
            }
            set
            {
                this.useSection = value;
            }
        }

        /// <summary>
        /// 保管人姓名
        /// </summary>
        private string signetCustodian;
        /// <summary>
        /// 保管人姓名
        /// </summary>
        public string SignetCustodian
        {
            get
            {
                return this.signetCustodian;
            }
            set
            {
                this.signetCustodian = value;
            }
        }

        /// <summary>
        ///  用章人姓名    
        /// </summary>
        private string signetUser;
        /// <summary>
        ///  用章人姓名   
        /// </summary>
        public string SignetUser
        {
            get
            {
                return this.signetUser;
            }
            set
            {
                this.signetUser = value;
            }
        }

        /// <summary>
        /// 附件编号
        /// </summary>
        private string annexNumber;
        /// <summary>
        /// 附件编号
        /// </summary>
        public string AnnexNumber
        {
            get
            {
                return this.annexNumber;
            }
            set
            {
                this.annexNumber = value;
            }
        }



    }
}
