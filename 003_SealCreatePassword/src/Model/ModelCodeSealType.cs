/// <summary>
/// 印章类型编码表
/// </summary>
namespace SealCreatePassword.Model
{
    /// <summary>
    /// Holder for one seal type code row with id, name and note, each a string property over a
    /// private field with no checks.
    /// </summary>
    public class ModelCodeSealType
    {
        /// <summary>
        /// Backing fields differ from the property names only in letter case; all start as null.
        /// </summary>
        private string SealTypeid;
        /// <summary>
        /// 印章类型编码
        /// </summary>
        public string SealTypeId
        {
            get { return SealTypeid; }
            set { SealTypeid = value; }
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

        private string SealTypenote;
        /// <summary>
        /// 印章类型备注
        /// </summary>
        public string SealTypeNote
        {
            get { return SealTypenote; }
            set { SealTypenote = value; }
        }
    }
}
