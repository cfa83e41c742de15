/*
 * Serializable container that pairs one organization's code with its seals, so both can be
 * exchanged together as one object.
 */
using System;
using System.Collections.Generic;

namespace Seal.SoftDog.Model
{
    /// <summary>
    /// 印章数据库，包含企业信息，印章信息
    /// 用于印章电子化交换
    /// </summary>
    [Serializable]
    public class SignetDataBase
    {
        private string corporationId;
        private List<SignetSimple> signets;
        /// <summary>
        /// 企业 组织机构代码
        /// </summary>
        public string CorporationId
        {
            get { return corporationId; }
            set { corporationId = value; }
        }
        /// <summary>
        /// 印章数据集
        /// </summary>
        public List<SignetSimple> Signets
        {
            get { return signets; }
            // The list has no initializer, so it stays null until it is assigned.
            set { signets = value; }
        }
    }
}
