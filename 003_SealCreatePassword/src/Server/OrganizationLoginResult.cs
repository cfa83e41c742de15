using Origin.Command;
using System;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// 定义登录后返回消息格式
    /// </summary>
    public class OrganizationLoginResult : ICommandResult
    {
        public OrganizationLoginResult()
        {
            this.Success = false;
            this.Time = DateTime.Now;
        }

        /// <summary>
        /// 返回登录结果
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 获取或设置返回消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 返回登录时间 DateTime
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 获取或设置异常错误代码，该值由登录拦截器生成，抛出异常中携带过来。
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 密码验证通过返回的对象Organization
        /// </summary>
        public object Organization { get; set; }
    }
}
