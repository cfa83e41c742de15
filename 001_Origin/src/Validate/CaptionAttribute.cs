/*
 * Attribute that supplies a display caption for a property or field. ValidationMember reads it to
 * name the member in validation messages and falls back to the member name when it is absent.
 * Blank captions are refused at construction.
 */
using System;

namespace Origin.Validate
{
    /// <summary>
    /// 表格标题。
    /// </summary>
    public class CaptionAttribute : Attribute
    {
        /// <summary>
        /// 使用表格标题初始化类<see cref="CaptionAttribute"/>。
        /// </summary>
        /// <param name="caption">标题字符串。</param>
        public CaptionAttribute(string caption)
        {
            if (string.IsNullOrWhiteSpace(caption))
            {
                throw new ArgumentNullException("caption");
            }
            Caption = caption;
        }

        /// <summary>
        /// 获取列标题。
        /// </summary>
        public string Caption
        {
            get;
            protected set;
        }
    }
}
