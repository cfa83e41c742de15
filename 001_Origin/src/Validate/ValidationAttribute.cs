/*
 * Base class for rule attributes: a derived type implements Validate for one member's value and
 * reads Member for the text of its messages.
 */
using System;

namespace Origin.Validate
{
    /// <summary>
    /// 验证特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class ValidationAttribute : Attribute
    {
        /// <summary>
        /// 验证成员
        /// </summary>
        protected IValidationMember Member { get; set; }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="value">值</param>
        public abstract void Validate(object value, bool IsCaption = true);

        /// <summary>
        /// 设置约束成员
        /// </summary>
        /// <param name="member">成员</param>
        public virtual void SetMember(IValidationMember member)
        {
            // Derived Validate code reads Member, so it must be set here before validating; a null
            // member is refused.
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            Member = member;
        }
    }
}
