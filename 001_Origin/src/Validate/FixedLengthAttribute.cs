/*
 * Validation attribute that requires a string or byte array on a property or field to have exactly
 * Length elements. On failure it throws ValidationException with the given Message, or with a
 * default text naming the member.
 */
using System;

namespace Origin.Validate
{
    /// <summary>
    /// 固定长度验证特性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class FixedLengthAttribute : ValidationAttribute
    {
        /// <summary>
        /// 使用固定长度初始化类<see cref="FixedLengthAttribute"/>。
        /// </summary>
        /// <param name="length">固定长度。</param>
        public FixedLengthAttribute(int length)
            : this(length, null)
        {

        }

        /// <summary>
        /// 使用固定长度及异常消息初始化类<see cref="FixedLengthAttribute"/>。
        /// </summary>
        /// <param name="length">固定长度。</param>
        /// <param name="message">指定异常消息。</param>
        public FixedLengthAttribute(int length, string message)
        {
            // Negative lengths are rejected; 0 is allowed.
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            Length = length;
            Message = message;
        }

        /// <summary>
        /// 获取或设置验证长度长度。
        /// </summary>
        public int Length
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取验证失败时的异常消息。
        /// </summary>
        public string Message
        {
            get;
            protected set;
        }

        /// <summary>
        /// 验证输入对象是否满足验证条件。
        /// </summary>
        /// <param name="value">输入对象。</param>
        /// <param name="IsCaption">验证失败的字段是否为标题。</param>
        public override void Validate(object value, bool IsCaption = true)
        {
            // Null values and blank or whitespace-only strings are treated as absent and pass.
            if (value == null)
            {
                return;
            }
            // Values that are neither string nor byte[] keep length 0, so they pass only when
            // Length is 0.
            int length = 0;
            if (value is string)
            {
                if (string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return;
                }
                length = value.ToString().Length;
            }
            if (value is byte[])
            {
                length = ((byte[])value).Length;
            }

            // For example, with Length 11, "abc" measures 3, which is unequal, so it throws.
            if (length != Length)
            {
                // IsCaption picks the member's caption or its raw name for the default text.
                // Member is set by ValidationMember through SetMember. A non-blank Message
                // replaces the default text.
                if (IsCaption)
                {
                    throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}长度与预定长度{1}不符。", Member.Caption, Length) : Message);
                }
                else
                {
                    throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}长度与预定长度{1}不符。", Member.Name, Length) : Message);
                }
            }
        }
    }
}
