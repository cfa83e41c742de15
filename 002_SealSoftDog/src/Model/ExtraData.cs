/*
 * Holds two lists of NameValueComment entries, for areas and for password-creation explanations,
 * used to fill selection lists.
 */
using System.Collections.Generic;

namespace Seal.SoftDog.Model
{
    /// <summary>
    /// 额外数据（下拉框备选项等等）
    /// </summary>
    public class ExtraData
    {
        /// <summary>
        /// 地域
        /// </summary>
        private List<NameValueComment> area;
        /// <summary>
        /// 地域
        /// </summary>
        public List<NameValueComment> Area
        {
            get
            {
                // Returns the stored list itself rather than a copy, so a caller's changes show up
                // here. It is null until set.
                return this.area;
            }
            set
            {
                this.area = value;
            }
        }

        /// <summary>
        /// 密码创建说明
        /// </summary>
        private List<NameValueComment> passwordCreateExplain;
        /// <summary>
        /// 密码创建说明
        /// </summary>
        public List<NameValueComment> PasswordCreateExplain
        {
            get
            {
                // Also returns the stored list without copying, and is null until assigned.
                return this.passwordCreateExplain;
            }
            set
            {
                this.passwordCreateExplain = value;
            }
        }


    }
}
