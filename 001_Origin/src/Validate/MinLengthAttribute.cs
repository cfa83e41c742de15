/*
 * Validation attribute that requires a string or byte array on a property or field to have at
 * least MinLength elements. On failure it throws ValidationException carrying Message, or a
 * default text naming the member by caption or name.
 */
using System;

namespace Origin.Validate
{
    /// <summary>
    /// 最小长度验证特性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class MinLengthAttribute : ValidationAttribute
    {
        /// <summary>
        /// 获取或设置验证最小长度。
        /// </summary>
        public int MinLength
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
        /// 使用最小长度初始化类<see cref="MinLengthAttribute"/>。
        /// </summary>
        /// <param name="minLength">最小长度。</param>
        public MinLengthAttribute(int minLength)
            : this(minLength, null)
        {

        }

        /// <summary>
        /// 使用最小长度及异常消息初始化类<see cref="MinLengthAttribute"/>。
        /// </summary>
        /// <param name="minLength">最小长度。</param>
        /// <param name="message">指定异常消息。</param>
        public MinLengthAttribute(int minLength, string message)
        {
            // Negative minimums are rejected; 0 accepts any length.
            if (minLength < 0)
            {
                throw new ArgumentOutOfRangeException("minLength");
            }
            MinLength = minLength;
            Message = message;
        }

        /// <summary>
        /// 验证输入对象是否满足验证条件。
        /// </summary>
        /// <param name="value">输入对象。</param>
        /// <param name="IsCaption">验证失败的字段是否为标题。</param>
        public override void Validate(object value, bool IsCaption = true)
        {
            // Only null skips the check. Unlike FixedLengthAttribute, an empty string is measured,
            // so "" fails when MinLength is above 0.
            if (value == null)
            {
                return;
            }
            // Types other than string and byte[] count as length 0 and fail whenever MinLength is
            // above 0.
            int length = 0;
            if (value is string)
            {
                length = value.ToString().Length;
            }
            if (value is byte[])
            {
                length = ((byte[])value).Length;
            }
            // For example, with MinLength 6, "abc" gives 3 < 6 and throws, while "abcdef" gives 6
            // and passes.
            if (length < MinLength)
            {
                if (IsCaption)
                {
                    throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}长度不应小于{1}。", Member.Caption, MinLength) : Message);
                }
                else
                {
                    throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}长度不应小于{1}。", Member.Name, MinLength) : Message);
                }
            }
        }
    }
}
