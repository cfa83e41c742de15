/*
 * Binds one property or field to its validation attributes. The constructor records the member's
 * name, type and caption, gathers every ValidationAttribute on it, and hands each attribute this
 * object through SetMember. Validate later reads the member's value from a model and runs each
 * attribute on it. The attributes use the bound Caption or Name in their default messages.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Origin.Validate
{
    /// <summary>
    /// 数据验证成员类。
    /// </summary>
    public class ValidationMember : IValidationMember
    {
        /// <summary>
        /// 使用验证成员初始化数据验证成员类<see cref="ValidationMember"/>。
        /// </summary>
        /// <param name="member">验证成员。</param>
        public ValidationMember(MemberInfo member)
        {

            // Only properties and fields are accepted; any other member kind throws
            // InvalidOperationException.
            if (member is PropertyInfo)
            {
                var prop = member as PropertyInfo;
                Name = prop.Name;
                Type = prop.PropertyType;
            }
            else if (member is FieldInfo)
            {
                var field = member as FieldInfo;
                Name = field.Name;
                Type = field.FieldType;
            }
            else
            {
                throw new InvalidOperationException(string.Format("不支持类型为{0}的成员数据验证。", member.MemberType.ToString()));
            }

            // A CaptionAttribute, or a subclass of it, declared on the member supplies the
            // caption. Without one, the member name serves as the caption.
            CaptionAttribute caption = (CaptionAttribute)member.GetCustomAttributes(false).FirstOrDefault(key => typeof(CaptionAttribute).IsAssignableFrom(key.GetType()));
            if (caption != null)
            {
                Caption = caption.Caption;
            }
            else
            {
                Caption = Name;
            }

            // The attribute instances gathered here are the ones bound through SetMember and
            // stored. The same objects run Validate later, with their Member set.
            var validations = member.GetCustomAttributes(false).Where(key => typeof(ValidationAttribute).IsAssignableFrom(key.GetType())).Select(key => (ValidationAttribute)key).ToArray();
            foreach (var item in validations)
            {
                item.SetMember(this);
            }

            Member = member;
            Validations = validations;
        }

        /// <summary>
        /// 获取验证成员名称。
        /// </summary>
        public string Name
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取验证成员的友好名称。
        /// </summary>
        public string Caption
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取验证成员类型。
        /// </summary>
        public Type Type
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取验证成员。
        /// </summary>
        public MemberInfo Member
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取验证特性信息。
        /// </summary>
        protected ValidationAttribute[] Validations
        {
            get;
            set;
        }

        /// <summary>
        /// 使用模型验证数据合法性。
        /// </summary>
        /// <param name="model">被验证的模型。</param>
        /// <param name="IsCaption">验证失败的字段是否为标题。</param>
        public virtual void Validate(object model, bool IsCaption = true)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            object value = GetValue(model);

            // The value is read once and passed to each attribute in array order. The first
            // failing attribute throws ValidationException, and the rest are not run.
            foreach (var item in Validations)
            {
                item.Validate(value, IsCaption);
            }
        }

        /// <summary>
        /// 获取验证成员的值。
        /// </summary>
        /// <param name="model">所属模型。</param>
        /// <returns>值。</returns>
        protected virtual object GetValue(object model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Reads through the same PropertyInfo or FieldInfo the constructor accepted, so model
            // must be an instance of the member's declaring type or reflection throws.
            if (Member is PropertyInfo)
            {
                return (Member as PropertyInfo).GetValue(model, null);
            }
            else if (Member is FieldInfo)
            {
                return (Member as FieldInfo).GetValue(model);
            }
            else
            {
                throw new InvalidOperationException(string.Format("不支持类型为{0}的成员数据验证。", Member.MemberType.ToString()));
            }
        }
    }
}
