/*
 * Exports two history records through PrintTable.CreateTable inside ProgramFolder.Run, then opens
 * the written spreadsheet with NPOI to check its layout. Row 1 holds a date line, and records
 * start at row 3. An empty list is refused with an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using UpdCommon.Tests;
using Xunit;

namespace SealCreatePassword.Tests
{
    public class ReportTests
    {
        /// <summary>WinLogPassword.btnReport_Click: the grid's rows copied into new models, then PrintTable.</summary>
        [Fact]
        public void LogExportFillsTheProgramsTemplate()
        {
            ProgramFolder.Run(Export);
            // An empty list throws with that message. The null path is only passed by ref and
            // never read.
            Assert.Equal("历史记录为空", Assert.Throws<Exception>(() => { string none = null; new PrintTable().CreateTable(new List<ModelSealDisposableHistory>(), ref none); }).Message);
        }

        private static void Export()
        {
            List<ModelSealDisposableHistory> list = new List<ModelSealDisposableHistory>
            {
                new ModelSealDisposableHistory { SealId = "0130500000001", SealContent = "测试机构", SealTypeName = "公章", DueTime = new DateTime(2024, 3, 2), CreateTime = new DateTime(2024, 3, 1, 9, 30, 0), Note = "月结" },
                new ModelSealDisposableHistory { SealId = "1305000000022", SealContent = "测试机构财务专用章", SealTypeName = "财务专用章", DueTime = new DateTime(2024, 4, 1), CreateTime = new DateTime(2024, 3, 5), Note = "" }
            };
            // CreateTable sets sFile to the written file's path under the base directory's
            // ReportTable folder and returns OK on success.
            string sFile = string.Empty;
            Assert.Equal("OK", new PrintTable().CreateTable(list, ref sFile));
            Assert.StartsWith(AppDomain.CurrentDomain.BaseDirectory + @"ReportTable\", sFile);

            string path = sFile.Replace('\\', '/');
            ISheet sheet;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
            }
            // The workbook is loaded and the stream closed before deletion, and deletion comes
            // before the asserts, so a failing assert leaves no file behind.
            File.Delete(path);
            Assert.StartsWith("日期：", sheet.GetRow(1).GetCell(0).StringCellValue);
            IRow row = sheet.GetRow(3);
            // Row 3 holds the first record: a numeric sequence starting at 1, then id, content,
            // type, due date, create time and note. The two dates are date cells, not text.
            Assert.Equal(1, row.GetCell(0).NumericCellValue);
            Assert.Equal("0130500000001", row.GetCell(1).StringCellValue);
            Assert.Equal("测试机构", row.GetCell(2).StringCellValue);
            Assert.Equal("公章", row.GetCell(3).StringCellValue);
            Assert.Equal(new DateTime(2024, 3, 2), row.GetCell(4).DateCellValue);
            Assert.Equal(new DateTime(2024, 3, 1, 9, 30, 0), row.GetCell(5).DateCellValue);
            Assert.Equal("月结", row.GetCell(6).StringCellValue);
            Assert.Equal("财务专用章", sheet.GetRow(4).GetCell(3).StringCellValue);
            // There is no third record, so row 5 is missing or empty, and ?. turns either into
            // null.
            Assert.Null(sheet.GetRow(5)?.GetCell(1)?.StringCellValue);
        }
    }
}
