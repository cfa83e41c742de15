using System;

namespace Origin.Mapper
{
    /// <summary>
    /// 定义一个映射成员。
    /// </summary>
    public interface IMember
    {
        /// <summary>
        /// 获取或设置名称。
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        Type Type { get; set; }

        /// <summary>
        /// 获取来源对象中成员的值。
        /// </summary>
        /// <param name="from">来源对象。</param>
        /// <returns></returns>
        object GetValue(object from);

        /// <summary>
        /// 设置目标对象中成员的值。
        /// </summary>
        /// <param name="to">目标对象。</param>
        /// <param name="value">值。</param>
        void SetVaue(object to, object value);
    }
}
