/*
 * Builds an Excel report of one-time seal usage records through Office interop. CretateTable
 * copies a template from the application folder to a new timestamped .xls under ReportTable and
 * opens it in Excel. It writes one row per record on the first sheet, stamps the date line in cell
 * A2, then saves and quits Excel. The result string is "OK" on success or the exception message on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SealCreatePassword.Model;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

/// <summary>
/// 走印历史--表格
/// </summary>
namespace SealCreatePassword.Data
{
    public class DataPrintTable
    {
        /// <summary>
        /// filePath is assigned only after save and quit succeed, so on failure it keeps whatever
        /// the caller passed in; check the returned string before using it.
        /// </summary>
        public string CretateTable(List<ModelSealDisposableHistory> HistoryList,ref string filePath)
        {
            string strResult = "OK";
            Microsoft.Office.Interop.Excel.Application application = null;
            Microsoft.Office.Interop.Excel.Workbook workbook = null;
            try
            {
                object missing = System.Reflection.Missing.Value;
                string templatePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Temlete\History.db");
                // The name runs from two-digit year to seconds, giving 12 digits plus .xls, and
                // Copy is told to overwrite, so two exports within the same second share one file.
                string reportPath = AppDomain.CurrentDomain.BaseDirectory + @"ReportTable\" + DateTime.Now.ToString("yyMMddHHmmss") + ".xls";
                System.IO.File.Copy(templatePath, reportPath, true); 
                application = new Microsoft.Office.Interop.Excel.Application();
                workbook = application.Workbooks.Open(reportPath, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, Type.Missing);

                Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Sheets[1];


                // Rows 1 to 3 are left as the template has them; data begins at row 4, and column
                // A numbers the records from 1.
                int iRow =4 ;
		        // The apostrophe put before SealId makes Excel store it as text, so leading zeros
		        // and long digit strings are kept as typed.
		        for(int i = 0; i < HistoryList.Count; i++)
                {

                    #region 赋值

                    ((Range)worksheet.Cells[iRow, 1]).Value2 =(i+1).ToString(); //序号

                    ((Range)worksheet.Cells[iRow, 2]).Value2 ="'"+ HistoryList[i].SealId; //印章编号

                    ((Range)worksheet.Cells[iRow, 3]).Value2=   HistoryList[i].SealContent;//印章名称

                    ((Range)worksheet.Cells[iRow, 4]).Value2=   HistoryList[i].SealTypeName; //印章类型

                    ((Range)worksheet.Cells[iRow, 5]).Value2=  HistoryList[i].DueTime; //到期时间

                    ((Range)worksheet.Cells[iRow, 6]).Value2=  HistoryList[i].CreateTime;  //使用时间

                    ((Range)worksheet.Cells[iRow, 7]).Value2= HistoryList[i].Note;//备注

                    #endregion
                    iRow = iRow + 1;
                }
                ((Range)worksheet.Cells[2, 1]).Value2 = string.Format("日期：{0}年{1}月{2}日  {3}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DateTime.Now.DayOfWeek));
                //保存工作表  
                workbook.Save();
                workbook.Close(missing, missing, missing);
                application.Workbooks.Close();
                application.Quit();
                filePath = reportPath;
               
            }
            catch (Exception exception)
            {
                // Only the message is returned; the workbook is closed without saving, so cells
                // written before the error are discarded while the copied file stays in
                // ReportTable.
                strResult = exception.Message;
                // 出错时不保存地关闭工作簿并退出excel程序
                if (workbook != null)
                    workbook.Close(false, Missing.Value, Missing.Value);
                if (application != null)
                    application.Quit();

            }
            return strResult;
            

        }
    }
}
