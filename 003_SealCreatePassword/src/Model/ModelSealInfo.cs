/*
 * Basic seal description made of three string properties over private fields, with no validation;
 * each starts as null until set.
 */
namespace SealCreatePassword.Model
{
    /// <summary>
    /// 印章信息
    /// </summary>
    public class ModelSealInfo
    {
        /// <summary>
        /// Backing field names differ from the public properties only in letter case.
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
        /// 印章内容
        /// </summary>
        public string SealContent
        {
            get { return Sealcontent; }
            set { Sealcontent = value; }
        }

        private string SealTypename;
        /// <summary>
        /// 印章类型名称
        /// </summary>
        public string SealTypeName
        {
            get { return SealTypename; }
            set { SealTypename = value; }
        }
    }
}
