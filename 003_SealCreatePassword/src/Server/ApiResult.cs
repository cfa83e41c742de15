using Origin.Command;
using System;
using System.Collections.Generic;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// WebApi 请求后的标准返回对象
    /// </summary>
    public class ApiResult : ICommandResult
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ApiResult()
        {
            this.Success = false;
            this.Time = DateTime.Now;
        }

        /// <summary>
        /// 获取或设置一个值，该值表示是否正确执行,默认值为false
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 获取或设置执行该方法后的内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 获取或设置执行时间
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 获取或设置异常代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 返回印章信息
        /// </summary>
        public List<object> Seals { get; set; }
    }
}
