using System;
using System.Text.RegularExpressions;

namespace Origin.Validate
{
    /// <summary>
    /// 对象为指定正则表达式的验证。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class RegexAttribute : ValidationAttribute
    {
        /// <summary>
        /// 初始化 <see cref="RegexAttribute"/> 类的实例。
        /// </summary>
        /// <param name="pattern">用于匹配输入字符串的正则表达式。</param>
        public RegexAttribute(string pattern)
            : this(pattern, RegexOptions.None, null) { }

        /// <summary>
        /// 初始化 <see cref="RegexAttribute"/> 类的实例。
        /// </summary>
        /// <param name="pattern">用于匹配输入字符串的正则表达式。</param>
        /// <param name="message">验证失败时返回的提示消息。</param>
        public RegexAttribute(string pattern, string message)
            : this(pattern, RegexOptions.None, message) { }

        /// <summary>
        /// 初始化 <see cref="RegexAttribute"/> 类的实例。
        /// </summary>
        /// <param name="pattern">用于匹配输入字符串的正则表达式。</param>
        /// <param name="options"><see cref="Regex"/> 匹配操作的选项。</param>
        /// <param name="message">验证失败时返回的提示消息。</param>
        public RegexAttribute(string pattern, RegexOptions options, string message)
        {
            if (string.IsNullOrWhiteSpace(pattern))
                throw new ArgumentNullException("pattern");
            Pattern = pattern;
            Options = options;
            Message = message;
        }

        /// <summary>
        /// 获取一个值,表示用于匹配输入字符串的正则表达式。
        /// </summary>
        public string Pattern { get; protected set; }

        /// <summary>
        /// 获取一个值,表示 <see cref="Regex"/> 匹配操作的选项。
        /// </summary>
        public RegexOptions Options { get; protected set; }

        /// <summary>
        /// 获取一个值,表示验证失败时返回的提示消息。
        /// </summary>
        public string Message { get; protected set; }

        public override void Validate(object value,  bool IsCaption=true)
        {
            if(value!=null && !Regex.IsMatch(value.ToString(), Pattern, Options))
                if (IsCaption)
                    throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}无法通过正则表达式效检。",Member.Caption) : Message);
                else
                    throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}无法通过正则表达式效检。",Member.Name) : Message);
        }
    }

}
