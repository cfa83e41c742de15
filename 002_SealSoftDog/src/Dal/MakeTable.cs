/*
 * Builds .xls reports by copying a template into a file under ReportTemp named with a timestamp,
 * opening that copy through Excel automation and writing one row per record from row 4 of the
 * first sheet. It then saves, closes and quits Excel. Both report methods follow this sequence and
 * report status by return value: "OK" on success, otherwise the exception message. The output path
 * goes back through the ref parameter only after a successful save. Two private helpers delete the
 * files in a directory and spell a year in Chinese numerals.
 */
using System;
using System.Collections.Generic;
using Seal.SoftDog.Model;
using System.Reflection;
using Microsoft.Office.Interop;
using Microsoft.Office.Interop.Excel;
using System.IO;

namespace Seal.SoftDog.Dal
{
    public class MakeTable
    {
        /// <summary>
        /// Never reports failure by throwing from the try block: errors become the returned string,
        /// and filePath keeps whatever value the caller passed in.
        /// </summary>
        public string CretateTable(List<DisposableLHistoryModel> HistoryList, ref string filePath)
        {
            string resultStr = "OK";
            Microsoft.Office.Interop.Excel.Application application = null;
            Workbook workbook = null;
            try
            {
                Worksheet workSheet;
                // Missing.Value is passed for every optional COM argument so Excel uses its own
                // defaults.
                object Nothing = System.Reflection.Missing.Value;

                // 获取模板
                string ModelPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Temlete\History.db");
                // 保存路径
                object filePath2 = AppDomain.CurrentDomain.BaseDirectory + @"ReportTemp\" + DateTime.Now.ToString("yyMMddHHmmss") + ".xls";

                // The name has one-second resolution, so two reports made in the same second share
                // a path, and overwrite=true lets the later copy replace the earlier file. The
                // ReportTemp folder must already exist, or File.Copy throws and the method returns
                // that message.
                File.Copy(ModelPath, filePath2.ToString(), true);

                application = new Microsoft.Office.Interop.Excel.Application();

                // 获取模板中的workbooks
                workbook = application.Workbooks.Open(filePath2.ToString(), Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing,
                   Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Missing.Value);
                // 获取excel模板中的第一个sheet
                workSheet = (Worksheet)workbook.Sheets[1];

                // 从第四行开始填充内容，
                int rowIndex = 4;
                // Record i lands on sheet row 4+i, so the third record (i=2) goes on row 6, with
                // its 1-based number "3" in column 1. The leading apostrophe on the seal id makes
                // Excel keep it as text, so leading zeros and long digit strings are not turned
                // into numbers.
                for (int i = 0; i < HistoryList.Count; i++)
                {
                    ((Range)workSheet.Cells[rowIndex, 1]).Value2 = (i + 1).ToString();
                    ((Range)workSheet.Cells[rowIndex, 2]).Value2 = "'" + HistoryList[i].SignetId;
                    ((Range)workSheet.Cells[rowIndex, 3]).Value2 = HistoryList[i].SignetContent;
                    ((Range)workSheet.Cells[rowIndex, 4]).Value2 = HistoryList[i].SignetTypeName;
                    ((Range)workSheet.Cells[rowIndex, 5]).Value2 = HistoryList[i].DepartmentName;
                    ((Range)workSheet.Cells[rowIndex, 6]).Value2 = HistoryList[i].DueTime;
                    ((Range)workSheet.Cells[rowIndex, 7]).Value2 = HistoryList[i].Comment;
                    ((Range)workSheet.Cells[rowIndex, 8]).Value2 = HistoryList[i].CreateTime;
                    rowIndex++;

                }
                // 插入日期
                ((Range)workSheet.Cells[2, 1]).Value2 = string.Format("日期：{0}年{1}月{2}日  {3}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetDayName(DateTime.Now.DayOfWeek));
                // 保存
                workbook.Save();
                // 关闭excel程序
                workbook.Close(Nothing, Nothing, Nothing);
                // Quitting ends the Excel process this method started; skipping it would leave
                // that instance running in the background.
                application.Workbooks.Close();
                application.Quit();
                // 返回最新file路径
                filePath = filePath2.ToString();
            }
            catch (Exception ExceptionContent)
            {
                // The workbook is closed without saving, so changes made after the last save are
                // dropped, and the copied file stays in ReportTemp.
                resultStr = ExceptionContent.Message;
                // 出错时不保存地关闭工作簿并退出excel程序
                if (workbook != null)
                    workbook.Close(false, Missing.Value, Missing.Value);
                if (application != null)
                    application.Quit();
            }
            return resultStr;
        }
        /// <summary>
        /// 创建印章使用登记表
        /// </summary>
        public string SignetUsedTable(List<ModelSignet_Use> listSignetUsed, ref string filePath, string corpName)
        {
            // Same contract as CretateTable: "OK" or the exception message, with filePath updated
            // only after the save succeeds.
            string resultStr = "OK";
            Microsoft.Office.Interop.Excel.Application application = null;
            Microsoft.Office.Interop.Excel.Workbook workbook = null;
            try
            {
                Microsoft.Office.Interop.Excel.Worksheet workSheet;
                object Nothing = System.Reflection.Missing.Value;
                // 获取模板
                string ModelPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Temlete\SignetUsed.db");
                // 保存路径
                object filePath2 = AppDomain.CurrentDomain.BaseDirectory + @"ReportTemp\" + DateTime.Now.ToString("yyMMddHHmmss") + ".xls";

                // This uses the same ReportTemp naming as the history report, so both reports made
                // in the same second would write to one file.
                File.Copy(ModelPath, filePath2.ToString(), true);

                application = new Microsoft.Office.Interop.Excel.Application();

                // 获取模板中的workbooks
                workbook = application.Workbooks.Open(filePath2.ToString(), Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing,
                   Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Missing.Value);
                // 获取excel模板中的第一个sheet
                workSheet = (Worksheet)workbook.Sheets[1];
                // 表标头
                ((Range)workSheet.Cells[1, 1]).Value2 = corpName + "--印章使用登记表";
                // 年份
                ((Range)workSheet.Cells[2, 9]).Value2 = listSignetUsed[0].SealDate.Year.ToString() + "年";
                // 第四行开始填充内容
                int rowIndex = 4;
                // Before this loop, the year cell was filled from the first record's SealDate
                // alone. From sheet row 19 on, a blank row is inserted below the current one,
                // except for the last two records. Tracing 20 records: i=15 to 17 (rows 19 to 21)
                // each insert a row, while i=18 and 19 (rows 22 and 23) insert none. The month-day
                // text keeps its apostrophe so Excel does not read a value like "3-7" as a date.
                for (int i = 0; i < listSignetUsed.Count; i++)
                {
                    // 行数大于18时，新插入一行
                    if (rowIndex > 18 && i < (listSignetUsed.Count - 2))
                    {
                        // 插入一行
                        Microsoft.Office.Interop.Excel.Range InsertRow = workSheet.Rows[rowIndex + 1, Type.Missing];
                        // Shifting down moves everything below the table one row lower on each
                        // insert.
                        InsertRow.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
                    }
                    ((Range)workSheet.Cells[rowIndex, 1]).Value2 = "'" + (i + 1).ToString();
                    ((Range)workSheet.Cells[rowIndex, 2]).Value2 = "'" + listSignetUsed[i].SealDate.Month.ToString() + "-" + listSignetUsed[i].SealDate.Day.ToString();
                    ((Range)workSheet.Cells[rowIndex, 3]).Value2 = listSignetUsed[i].SignetType;
                    ((Range)workSheet.Cells[rowIndex, 4]).Value2 = listSignetUsed[i].SendToUnits;
                    ((Range)workSheet.Cells[rowIndex, 5]).Value2 = listSignetUsed[i].SealReason;
                    ((Range)workSheet.Cells[rowIndex, 6]).Value2 = listSignetUsed[i].SealNumber;
                    ((Range)workSheet.Cells[rowIndex, 7]).Value2 = listSignetUsed[i].UseSection;
                    ((Range)workSheet.Cells[rowIndex, 8]).Value2 = listSignetUsed[i].SignetCustodian;
                    ((Range)workSheet.Cells[rowIndex, 9]).Value2 = listSignetUsed[i].SignetUser;
                    ((Range)workSheet.Cells[rowIndex, 10]).Value2 = listSignetUsed[i].AnnexNumber;
                    rowIndex++;
                }
                // 保存
                workbook.Save();
                // 关闭excel程序
                workbook.Close(Nothing, Nothing, Nothing);
                application.Workbooks.Close();
                application.Quit();
                // 返回最新file路径
                filePath = filePath2.ToString();
            }
            catch (Exception ExceptionContent)
            {
                // Same cleanup as the history report: the workbook is closed unsaved and Excel is
                // quit if it was started.
                resultStr = ExceptionContent.Message;
                // 出错时不保存地关闭工作簿并退出excel程序
                if (workbook != null)
                    workbook.Close(false, Missing.Value, Missing.Value);
                if (application != null)
                    application.Quit();
            }
            return resultStr;
        }

        /// <summary>
        /// Deletes only the files directly inside dirc; subdirectories and their contents are left
        /// alone.
        /// </summary>
        private void DeleteFiles(string dirc)
        {
            string[] subDir = Directory.GetFiles(dirc);
            foreach (var item in subDir)
            {
                // A file that cannot be deleted, for example one still open in Excel, is skipped,
                // and the loop goes on with the rest.
                try { File.Delete(item); }
                catch { }
            }
        }
        /// <summary>
        /// Spells the four digits of the year one by one as Chinese numerals, so 2023 becomes
        /// "二0二三".
        /// </summary>
        private string YearOfUpper(DateTime sealDate)
        {
            string strYear = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                String digit = sealDate.Year.ToString().Substring(i, 1);
                switch (digit)
                {
                    case "0":
                        // Zero is kept as the ASCII digit "0" rather than a Chinese numeral.
                        strYear += "0";
                        break;
                    case "1":
                        strYear += "一";
                        break;
                    case "2":
                        strYear += "二";
                        break;
                    case "3":
                        strYear += "三";
                        break;
                    case "4":
                        strYear += "四";
                        break;
                    case "5":
                        strYear += "五";
                        break;
                    case "6":
                        strYear += "六";
                        break;
                    case "7":
                        strYear += "七";
                        break;
                    case "8":
                        strYear += "八";
                        break;
                    case "9":
                        strYear += "九";
                        break;
                }
            }
            return strYear;
        }
    }
}
