/*
 * Attribute for a property or field that rejects a missing value: Validate throws
 * ValidationException when the value is null or a string that is empty or whitespace-only. The
 * error text is Message when it has non-whitespace content, otherwise a default naming the member
 * by Member.Caption, or by Member.Name when IsCaption is false.
 */
using System;

namespace Origin.Validate
{
    /// <summary>
    /// 对象不为空的验证。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class RequiredAttribute : ValidationAttribute
    {
        /// <summary>
        /// 初始化 <see cref="RequiredAttribute"/> 类的实例。
        /// </summary>
        public RequiredAttribute() : this(null) { }

        /// <summary>
        /// 初始化 <see cref="RequiredAttribute"/> 类的实例。
        /// </summary>
        /// <param name="message">验证失败时返回的提示消息。</param>
        public RequiredAttribute(string message)
        {
            // A null or whitespace message is allowed and makes Validate build the default text
            // when it fails.
            Message = message;
        }

        /// <summary>
        /// 获取一个值,表示验证失败时返回的提示消息。
        /// </summary>
        public string Message { get; protected set; }


        /// <summary>
        /// 对象不为空的验证。
        /// </summary>
        /// <param name="value">验证对象。</param>
        /// <exception cref="ValidationException"></exception>
        public override void Validate(object value ,bool IsCaption = true)
        {
            // Non-string values such as 0 or an empty collection pass because only null is
            // rejected for them.
            if (value == null || (value is string && string.IsNullOrWhiteSpace(value.ToString())))
                if (IsCaption)
                    throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}不应为空。",Member.Caption) : Message);
                else
                    throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}不应为空。", Member.Name) : Message);
        }


    }
}
