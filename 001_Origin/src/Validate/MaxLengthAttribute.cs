/*
 * Rejects a string or byte array longer than a fixed limit by raising ValidationException, with
 * either the given message or a generated one that names the member.
 */
using System;

namespace Origin.Validate
{
    /// <summary>
    /// 最大长度特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class MaxLengthAttribute : ValidationAttribute
    {
        /// <summary>
        /// 初始化Origin.Validate.MaxLengthAttribute
        /// </summary>
        /// <param name="maxLength">最大长度</param>
        public MaxLengthAttribute(Int32 maxLength)
            : this(maxLength, null)
        {
        }

        /// <summary>
        /// 初始化Origin.Validate.MaxLengthAttribute
        /// </summary>
        /// <param name="maxLength">最大长度</param>
        /// <param name="message">验证错误消息</param>
        public MaxLengthAttribute(Int32 maxLength, String message)
        {
            // Zero is allowed and means that any non-empty string or array fails.
            if (maxLength < 0)
            {
                throw new ArgumentOutOfRangeException("maxLength");
            }
            MaxLength = maxLength;
            Message = message;
        }

        /// <summary>
        /// 获取最大长度
        /// </summary>
        public Int32 MaxLength { get; protected set; }

        /// <summary>
        /// 验证错误消息
        /// </summary>
        public String Message { get; protected set; }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="IsCaption">是否返回标题</param>
        public override void Validate(object value, bool IsCaption = true)
        {
            // Null values pass, because only length is checked here.
            if (value == null)
            {
                return;
            }

            // Values that are neither a string nor a byte array keep length 0 and so always pass.
            Int32 length = 0;

            if (value is String)
            {
                // String length counts UTF-16 code units.
                length = value.ToString().Length;
            }

            if (value is Byte[])
            {
                length = ((Byte[])value).Length;
            }

            // Example: with MaxLength 5, "abcdef" has length 6 and fails, while "abcde" passes.
            if (length > MaxLength)
            {
                // A non-blank Message overrides both texts. Otherwise IsCaption chooses
                // Member.Caption over Member.Name for the generated message.
                if (IsCaption)
                {
                    throw new ValidationException(String.IsNullOrWhiteSpace(Message) ? String.Format("{0}长度不应超过{1}。", Member.Caption, MaxLength) : Message);
                }
                throw new ValidationException(String.IsNullOrWhiteSpace(Message) ? String.Format("{0}长度不应超过{1}。", Member.Name, MaxLength) : Message);
            }
        }
    }
}
