using System;

namespace Seal.SoftDog.Model
{
    [Serializable]
    public class SignetSimple
    {
        /// <summary>
        /// 印章ID
        /// </summary>
        public string SignetId { get; set; }
        /// <summary>
        /// 印章内容
        ///  </summary>
        public string SignetContent { get; set; }
        /// <summary>
        /// 印章其他内容
        ///  </summary>
        public string SignetOtherContent { get; set; }
        /// <summary>
        /// 印章类型
        ///  </summary>
        public string SignetType { get; set; }
        /// <summary>
        ///印章类型
        /// </summary>
        public string SignetTypeName { get; set; }
        /// <summary>
        ///印章规格
        /// </summary>
        public string SignetSpecification { get; set; }
    }
}
