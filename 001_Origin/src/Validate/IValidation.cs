namespace Origin.Validate
{
    /// <summary>
    /// 验证模型接口
    /// </summary>
    public interface IValidation
    {
        /// <summary>
        /// 验证模块方法
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="IsCaption">是否抛出异常</param>
        void Validate(object model, bool IsCaption = true);
    }
}
