/*
 * Checks whether a newer release exists and, if so, hands control to an external updater and ends
 * the process. UpdateCheck first confirms that the updater config and executable are in the
 * application base directory, and shows a message and exits if either is missing. It then runs the
 * server check with the current corp id; on true it shows a notice, starts the updater with that
 * id and exits. Dialogs go through the window's dispatcher when a window was given, and any
 * exception is swallowed, so a failed check leaves the program running.
 */
using System;
using System.IO;
using System.Net;

namespace SealCreatePassword
{
    /// <summary>
    /// 软件更新检测
    /// </summary>
    public class SoftUpdateCheck
    {
        /// <summary>
        /// Optional owner window; when it is null, dialogs are created directly on the calling
        /// thread, which must then be able to host a WPF window.
        /// </summary>
        System.Windows.Window window = null;
        public SoftUpdateCheck(System.Windows.Window win)
        {
            this.window = win;
        }

        /// <summary>
        /// 用于检查程序更新
        /// </summary>
        public void UpdateCheck()
        {
            try
            {
                // For corp ids beginning with "1305", the config file is rewritten before the
                // existence checks below.
                if (Login.softdogData.CorpId != null && Login.softdogData.CorpId.StartsWith("1305"))
                {
                    SealCreatePassword.Server.Utils.UpdateUpdConfig(AppDomain.CurrentDomain.BaseDirectory + @"ElmeViaUpd.cfg", "dorlerio", false);
                }
                string strXmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElmeViaUpd.cfg");
                string strUpdPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"ElmeViaUpd.exe");
                if (!File.Exists(strXmlpath) || !File.Exists(strUpdPath))
                {
                    if (window != null)
                    {
                        window.Dispatcher.Invoke(new Action(delegate
                        {
                            UI.MessageBoxX xWin = new UI.MessageBoxX();
                            UI.MessageBoxX.Message = "系统文件丢失，请重新安装系统。";
                            UI.MessageBoxX.IsCancel = false;
                            xWin.ShowDialog();
                        }));
                    }
                    else
                    {
                        UI.MessageBoxX xWin = new UI.MessageBoxX();
                        UI.MessageBoxX.Message = "系统文件丢失，请重新安装系统。";
                        UI.MessageBoxX.IsCancel = false;
                        xWin.ShowDialog();
                    }
                    // The process ends after the message, so no update check runs unless both
                    // files exist.
                    Environment.Exit(0);
                }
                // A null corp id is sent as an empty string.
                bool verify = UpdCommon.UpdateCheck.CheckUpdateFormServer(Login.softdogData.CorpId ?? "");
                System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo();
                proc.FileName = strUpdPath;
                if (verify)
                {
                    if (window != null)
                    {
                        window.Dispatcher.Invoke(new Action(delegate
                        {
                            UI.MessageBoxX xWin = new UI.MessageBoxX();
                            UI.MessageBoxX.Message = "检测到【印章密码生成系统】有新版本发布\r\n\r\n请点击确定启动更新程序。";
                            UI.MessageBoxX.IsCancel = false;
                            xWin.ShowDialog();
                        }));
                    }
                    else
                    {
                        UI.MessageBoxX xWin = new UI.MessageBoxX();
                        UI.MessageBoxX.Message = "检测到【印章密码生成系统】有新版本发布\r\n\r\n请点击确定启动更新程序。";
                        UI.MessageBoxX.IsCancel = false;
                        xWin.ShowDialog();
                    }
                    // For example, corp id 1305A gives the arguments "-s -1305A"; the process
                    // exits right after starting the updater without waiting for it.
                    proc.Arguments = string.Format("-s -{0}", Login.softdogData.CorpId);
                    System.Diagnostics.Process.Start(proc);
                    Environment.Exit(0);
                }
            }
            catch { }

        }

        /// <summary>
        /// Returns the Server value from the config, or an empty string when the file is missing or
        /// does not deserialize into an UpdConfig.
        /// </summary>
        private string GetUpdateServer(string xmlPath)
        {
            if (File.Exists(xmlPath))
            {
                UpdCommon.UpdConfig config = SealCreatePassword.Server.Utils.ReadXmlFile(xmlPath, typeof(UpdCommon.UpdConfig)) as UpdCommon.UpdConfig;
                if (config != null )
                {
                    return config.Server;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 提取IP地址
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private string GetIp(string  url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return "";
            }
            string[] arrIps = url.Split(new char[] {':' });
            if (arrIps.Length<2)
            {
                return "";
            }
            string ip = arrIps[1].TrimStart(new char[] { '/' }).TrimStart(new char[] { '/' });
            IPAddress iPAddress = null;

            // Host names that are not literal IP addresses give an empty string.
            if (!IPAddress.TryParse(ip,out iPAddress))
            {
                return "";
            }
            return ip;
        }
    }
}
