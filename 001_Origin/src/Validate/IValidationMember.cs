using System;
using System.Reflection;

namespace Origin.Validate
{
    /// <summary>
    /// 验证成员接口
    /// </summary>
    public interface IValidationMember
    {
        /// <summary>
        /// 成员名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 成员提示
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// 字段类型
        /// </summary>
        Type Type { get; }

        /// <summary>
        /// 成员对象
        /// </summary>
        MemberInfo Member { get; }

        /// <summary>
        /// 验证模块方法
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="IsCaption">是否抛出异常</param>
        void Validate(object model, bool IsCaption = true);
    }
}
