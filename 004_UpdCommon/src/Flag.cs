/*
 * A process-wide failure flag, set by a failing download thread and cleared by each new
 * DownLoader.
 */
namespace UpdCommon
{
    /// <summary>
    /// 标志
    /// </summary>
    public class Flag
    {
        #pragma warning disable
        public static bool ExceptionFlag = false;
    }
}
