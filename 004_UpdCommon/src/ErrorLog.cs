/*
 * Appends exception details to a log file for the current day in an ErrorLog folder under the
 * application base directory, creating the folder when needed. Any error during logging is
 * swallowed, so calling it never throws.
 */
using System;
using System.IO;

namespace UpdCommon
{
    /// <summary>
    /// 错误日志类
    /// </summary>
    internal class ErrorLog
    {
        /// <summary>
        /// 写到文本
        /// </summary>
        /// <param name="ex">异常</param>
        public static void WriteErrorLog(Exception ex)
        {
            try
            {
                var fileFullName = CheckDirect();
                // Opened in append mode, so entries logged on the same day go into one file.
                using (StreamWriter sw = new StreamWriter(fileFullName, true))
                {
                    sw.WriteLine("Time: " + DateTime.Now.ToString());
                    sw.WriteLine("Message: " + ex.Message);
                    sw.WriteLine("Source: " + ex.Source);
                    sw.WriteLine("StackTrace: " + ex.StackTrace);
                    sw.WriteLine("TargetSite: " + ex.TargetSite.Name);
                    // The dash line separates one entry from the next in the shared daily file.
                    sw.WriteLine("——");
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 检测目录
        /// </summary>
        /// <returns>目录</returns>
        private static string CheckDirect()
        {
            string dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog");
            //如文件夹不存在，则创建之
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            // Files are named by date as yyyy-MM-dd.log, one per calendar day.
            dirPath = Path.Combine(dirPath, DateTime.Today.ToString("yyyy-MM-dd") + ".log");
            return dirPath;
        }
    }
}
