namespace Seal.SoftDog.Model
{
    /// <summary>
    /// 一次性密码的使用期限类型
    /// </summary>
    public enum DueTime
    {
        /// <summary>
        /// 当天
        /// </summary>
        Day,

        /// <summary>
        /// 当周
        /// </summary>
        Week,

        /// <summary>
        /// 当月
        /// </summary>
        Month
    }
}
