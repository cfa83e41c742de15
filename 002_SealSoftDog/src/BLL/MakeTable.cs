/*
 * Checks the inputs for the two Excel reports, throwing with a Chinese message when a list is null
 * or empty or the company name is blank. It then passes each request to a new data-layer MakeTable
 * and returns its status string: "OK", or the message of an error caught there. On success, the
 * caller's ref path is set to the generated file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seal.SoftDog.Dal;
using Seal.SoftDog.Model;
using Microsoft.Office.Interop;
using Microsoft.Office.Interop.Excel;

namespace Seal.SoftDog.BLL
{
    public class MakeTable
    {
        public string CreateTable(List<DisposableLHistoryModel> historyList, ref string path)
        {
            if (historyList == null || historyList.Count < 1)
            {
                throw new Exception("历史记录为空");
            }
            try
            {
                Dal.MakeTable tableNew = new Dal.MakeTable();
                return tableNew.CretateTable(historyList, ref path);
            }
            catch
            {
                // Any exception that escapes the data-layer writer is replaced here by a new one
                // saying the Excel plug-in was not found, whatever its real cause.
                throw new Exception("对不起，未找到Excel插件");
            }
        }
        /// <summary>
        /// 创建印章使用登记表
        /// </summary>
        public string SignetUsedTable(List<ModelSignet_Use> signetUsed, ref string path, string corpName)
        {
            if (signetUsed == null || signetUsed.Count < 1)
            {
                throw new Exception("印章使用记录为空！");
            }
            // IsNullOrWhiteSpace also rejects names made only of spaces, because the name becomes
            // the sheet title.
            if (string.IsNullOrWhiteSpace(corpName))
            {
                throw new Exception("印章隶属单位为空！");
            }
            try
            {
                Dal.MakeTable tableNew = new Dal.MakeTable();
                return tableNew.SignetUsedTable(signetUsed, ref path, corpName);
            }
            catch
            {
                throw new Exception("对不起，未找到Excel插件");
            }
        }
    }
}
