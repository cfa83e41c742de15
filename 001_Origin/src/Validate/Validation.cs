/*
 * Checks a data object against the validation attributes on its public members, and caches for
 * each runtime type the list of members that carry such attributes. Validate looks the type up in
 * a shared dictionary guarded by a reader-writer lock. The first time it sees a type, it builds
 * the member list through GetMembers and stores it. It then calls each member's Validate outside
 * the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Validate
{
    /// <summary>
    /// 数据验证提供者
    /// </summary>
    public class Validation : IValidation
    {

        /// <summary>
        /// 初始化Origin.Validate.Validation
        /// </summary>
        public Validation()
        {
            // Each Validation object has its own lock and cache, so the members found for a type
            // are reused only by calls on the same object.
            Synchro = new Threading.ReaderWriterLockSafe();
            Members = new Dictionary<Type, IValidationMember[]>();
        }

        /// <summary>
        /// 锁
        /// </summary>
        protected Threading.ReaderWriterLockSafe Synchro { get; set; }

        /// <summary>
        /// 获取数据验证器
        /// </summary>
        protected IDictionary<Type, IValidationMember[]> Members { get; set; }

        /// <summary>
        /// 验证数据对象
        /// </summary>
        /// <param name="model">数据对象</param>
        /// <param name="IsCaption">是否返回标题</param>
        public void Validate(object model, bool IsCaption = true)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            IValidationMember[] validates = null;

            Type type = model.GetType();

            // The cache check and the insert both run under the upgradeable lock, and the write
            // lock is entered only while that lock is held. This stops two callers from both
            // adding the same type, which would make Dictionary.Add throw on the duplicate key.
            Synchro.EnterUpgradeableReadLock();
            try
            {
                if (Members.ContainsKey(type))
                {
                    validates = Members[type];
                }
                else
                {
                    // A type with no attributed members caches an empty array, so later calls skip
                    // the reflection and validate nothing.
                    validates = GetMembers(model.GetType()).Select(key =>
                    {
                        return new ValidationMember(key);
                    }).ToArray();

                    Synchro.EnterWriteLock();
                    try
                    {
                        Members.Add(type, validates);
                    }
                    finally
                    {
                        Synchro.ExitWriteLock();
                    }
                }
            }
            finally
            {
                Synchro.ExitUpgradeableReadLock();
            }

            // Properties come before fields, and an exception from one member stops the members
            // after it.
            foreach (var item in validates)
            {
                item.Validate(model, IsCaption);
            }
        }

        /// <summary>
        /// 获取数据成员
        /// </summary>
        /// <param name="type">类型</param>
        protected System.Reflection.MemberInfo[] GetMembers(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var propertyInfos = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Where(key => key.GetCustomAttributes(false).Count(attribute => typeof(ValidationAttribute).IsAssignableFrom(attribute.GetType())) > 0);

            // GetFields with no flags returns public instance and static fields, while properties
            // are limited to public instance ones. Any attribute derived from ValidationAttribute
            // qualifies a member.
            var fieldInfos = type.GetFields().Where(key => key.GetCustomAttributes(false).Count(attribute => typeof(ValidationAttribute).IsAssignableFrom(attribute.GetType())) > 0);

            List<System.Reflection.MemberInfo> members = new List<System.Reflection.MemberInfo>();
            members.AddRange(propertyInfos);
            members.AddRange(fieldInfos);

            return members.ToArray();
        }
    }
}
