/*
 * Checks that there is history to print and hands it to DataPrintTable, turning any failure there
 * into a single Excel-related exception.
 */
using SealCreatePassword.Data;
using SealCreatePassword.Model;
using System;
using System.Collections.Generic;
using System.Linq;
namespace SealCreatePassword.Server
{
    /// <summary>
    /// 打印类
    /// </summary>
    public class PrintTable
    {
        /// <summary>
        /// 打印表格
        /// </summary>
        /// <param name="historyList"></param>
        /// <param name="path">指定的位置元和名称</param>
        /// <returns>文件路径和名称</returns>
        public string CreateTable(List<ModelSealDisposableHistory> historyList, ref string path)
        {
            // A null or empty list throws before the data layer is called.
            if (historyList == null || historyList.Count < 1)
            {
                throw new Exception("历史记录为空");
            }
            string filePath;
            try
            {
                DataPrintTable dp = new DataPrintTable();
                filePath = dp.CretateTable(historyList, ref path);
            }
            catch
            {
                // Any exception from the data layer is replaced here, so its own message and type
                // are not passed on.
                throw new Exception("对不起，未找到Excel插件");
            }
            return filePath;
        }
    }
}
