/*
 * Decides whether to update by comparing the version and update flag returned by a web service
 * with the local configuration. CheckUpdateFormServer reads UpdConfig, may store a new local flag,
 * fetches the server pair and passes both pairs to CheckNeedUpdate, which reports an update only
 * for a strictly newer server version with matching flags.
 */
using System;
using System.Linq;
using UpdCommon.UpdCheckService;

namespace UpdCommon
{
    public class UpdateCheck
    {
        #region 检测升级

        /// <summary>
        /// 通过WS服务检测是否需要升级
        /// </summary>
        /// <param name="updateFlag">升级标记，用于分版本</param>
        /// <returns>返回是否需要更新</returns>
        public static bool CheckUpdateFormServer(string updateFlag = "")
        {
            UpdCheckService.UpdCheckService updServer = null;
            try
            {
                UpdConfig config = UpdConfig.ReadConfig();
                if (!config.Enabled)
                    return false;
                // A non-blank flag that differs from the stored one is saved before the server is
                // contacted, so it stays saved even if the call fails.
                if (!string.IsNullOrWhiteSpace(updateFlag)
                    && !config.UpdateFlag.Equals(updateFlag))
                {
                    config.UpdateFlag = updateFlag;
                    config.WriteConfig();
                }
                updServer = new UpdCheckService.UpdCheckService();
                var header = new MySoapHeader();
                header.CodeText = "YOUR_SOAP_CODE_TEXT";
                updServer.MySoapHeaderValue = header;
                updServer.Timeout = 60000;
                updServer.Url = config.Server;
                string serverFlag = string.Empty;
                // The version comes back as the return value and the server's flag through the ref
                // parameter.
                string serverVer = updServer.GetSoftVersion(config.UpdateName, ref serverFlag);
                updServer.Dispose();
                updServer = null;

                return CheckNeedUpdate(serverVer, serverFlag, config.SoftVersion, config.UpdateFlag);
            }
            catch
            {
                // Any exception from the config, the call or the version parse ends here: the
                // proxy is released and false is returned.
                if (updServer != null)
                {
                    updServer.Dispose();
                    updServer = null;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查服务器的标记位是否与标记位匹配，并判断是否需要更新
        /// </summary>
        /// <param name="serverVersion">服务器端的软件版本</param>
        /// <param name="serverFlag">服务器端的软件升级标记位</param>
        /// <param name="localVersion">本地的软件版本</param>
        /// <param name="localFlag">本地的的软件升级标记位</param>
        /// <returns></returns>
        public static bool CheckNeedUpdate(string serverVersion, string serverFlag,
            string localVersion, string localFlag)
        {
            // A blank server answer leaves nothing to compare, so there is no update.
            if (string.IsNullOrWhiteSpace(serverVersion) || string.IsNullOrWhiteSpace(serverFlag))
                return false;

            // The versions are compared part by part as numbers (1.0.0.10 is newer than 1.0.0.9),
            // and an equal or greater local version never updates.
            if (new Version(localVersion).CompareTo(new Version(serverVersion)) >= 0)
                return false;

            // A "*" at the start of either flag matches anything, e.g. server "*" with local "B2"
            // updates.
            if (serverFlag.StartsWith("*") || localFlag.StartsWith("*"))
                return true;

            if (serverFlag.Contains("|"))
            {
                var flags = serverFlag.Split('|');
                // Each "|"-separated server flag is tried as a prefix: server "A|B" with local
                // "B2" matches on "B", while local "C1" does not.
                var find = flags.Where(s => localFlag.StartsWith(s));
                return find != null && find.Count() > 0;
            }
            else
            {
                return localFlag.StartsWith(serverFlag);
            }
        }
        #endregion
    }
}
