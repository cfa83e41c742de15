/*
 * Checks the Excel reports that MakeTable builds. The two report tests run inside
 * ProgramFolder.Run. Read opens the first sheet of the written report with NPOI and deletes the
 * file. Text reads a cell by 1-based row and column. The history report is filled from
 * SignetInfo.Search over a TestDatabase. The seal-use report gets 20 records, more than the
 * template's bordered rows, and must insert the extra rows with the same formatting. A third test
 * checks that empty lists and a blank unit are refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using Seal.SoftDog.BLL;
using Seal.SoftDog.Model;
using UpdCommon.Tests;
using Xunit;

namespace SealSoftDog.Tests
{
    public class MakeTableTests
    {
        /// <summary>读出报表的第一张表，并删去报表文件</summary>
        private static ISheet Read(string path)
        {
            // Report paths can contain backslashes, so they are switched to '/' before the file is
            // opened and deleted.
            path = path.Replace('\\', '/');
            ISheet sheet;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // WorkbookFactory.Create loads the whole workbook from the stream, so the sheet
                // stays usable after the stream closes and the file is deleted.
                sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
            }
            File.Delete(path);
            return sheet;
        }

        private static string Text(ISheet sheet, int row, int column)
        {
            // Text converts to NPOI's 0-based indexes, so Text(sheet, 4, 1) reads row 3, cell 0. A
            // missing row or cell gives null. Numeric cells go through double.ToString, so a
            // stored 1 reads as "1".
            ICell cell = sheet.GetRow(row - 1)?.GetCell(column - 1);
            return cell == null ? null : cell.CellType == CellType.Numeric ? cell.NumericCellValue.ToString() : cell.StringCellValue;
        }

        /// <summary>
        /// Each record is sealed at 9:00 on the given day of the same month and sent to a unit
        /// named after that day, so report row i can be recognised by its values.
        /// </summary>
        private static ModelSignet_Use Used(int day)
        {
            return new ModelSignet_Use
            {
                UsedId = "U" + day, SealDate = new DateTime(2024, 3, day, 9, 0, 0), SignetType = "公章", SendToUnits = "单位" + day,
                SealReason = "报送材料", SealNumber = "2", UseSection = "办公室", SignetCustodian = "张三", SignetUser = "李四", AnnexNumber = "1"
            };
        }

        [Fact]
        public void HistoryTableIsFilledFromSearch()
        {
            ProgramFolder.Run(HistoryTable);
        }

        private static void HistoryTable()
        {
            using (TestDatabase db = TestDatabase.Create())
            {
                SignetInfo info = new SignetInfo();
                foreach (string createTime in new[] { "2024-03-01 10:20:00", "2024-05-02 08:00:00" })
                {
                    info.Insert(new DisposableLHistoryModel
                    {
                        SignetId = "0100000000001", SignetContent = "某某公司公章", SignetTypeName = "公章", SignetSpecification = "40mm",
                        DepartmentName = "财务部", BillTypeName = "报销单", DueTime = "Month", Comment = "月结", CreateTime = createTime
                    }, db.ConnectionString);
                }
                // Both inserted rows contain "公章" in their content, so the search returns two
                // records.
                List<DisposableLHistoryModel> found = info.Search(new Dictionary<string, string> { { "SignetContent", "公章" } }, db.ConnectionString);

                string path = null;
                // path goes in as null. CreateTable fills it in through ref and returns "OK" on
                // success.
                Assert.Equal("OK", new MakeTable().CreateTable(found, ref path));
                // The report is written under ReportTemp in the application base directory.
                Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportTemp"), Path.GetDirectoryName(path.Replace('\\', '/')));
                ISheet sheet = Read(path);
                Assert.StartsWith("日期：" + DateTime.Now.Year + "年", Text(sheet, 2, 1));
                Assert.Equal("印章编号", Text(sheet, 3, 2));
                // 编号以 "'" 写入，保持文本（前导 0 不丢）
                Assert.Equal(new[] { "1", "0100000000001", "某某公司公章", "公章", "财务部", "Month", "月结" }, Enumerable.Range(1, 7).Select(c => Text(sheet, 4, c)));
                Assert.Equal("2", Text(sheet, 5, 1));
                // Creation times appear to the minute. They are sorted because the search does not
                // fix the row order.
                Assert.Equal(new[] { "2024-03-01 10:20", "2024-05-02 08:00" }, new[] { Text(sheet, 4, 8), Text(sheet, 5, 8) }.OrderBy(t => t));
                // GetRow(5) is sheet row 6. There is nothing after the header rows and the two
                // data rows.
                Assert.Null(sheet.GetRow(5));
            }
        }

        [Fact]
        public void SignetUsedTableInsertsRowsPastTheTemplate()
        {
            ProgramFolder.Run(SignetUsedTable);
        }

        private static void SignetUsedTable()
        {
            string path = null;
            List<ModelSignet_Use> used = Enumerable.Range(1, 20).Select(Used).ToList();
            Assert.Equal("OK", new MakeTable().SignetUsedTable(used, ref path, "某某公司"));
            ISheet sheet = Read(path);
            Assert.Equal("某某公司--印章使用登记表", Text(sheet, 1, 1));
            // Row 2, column 9 shows the records' year.
            Assert.Equal("2024年", Text(sheet, 2, 9));
            // 模板有 17 行带框线的数据行，其余各行插入在其间，沿用数据行的格式
            for (int i = 1; i <= 20; i++)
            {
                // Record i is on sheet row i+3. Column 2 shows the seal date as month-day, e.g.
                // "3-5" for day 5.
                Assert.Equal(new[] { i.ToString(), "3-" + i, "公章", "单位" + i, "报送材料", "2", "办公室", "张三", "李四", "1" },
                    Enumerable.Range(1, 10).Select(c => Text(sheet, i + 3, c)));
                // GetRow(i+2) is the same row as Text(i+3), and cell 9 is column 10. The thin
                // bottom border shows that inserted rows copy the template's data-row style.
                Assert.Equal(BorderStyle.Thin, sheet.GetRow(i + 2).GetCell(9).CellStyle.BorderBottom);
            }
            // LastRowNum is 0-based: 22 means 23 rows, 3 header rows plus 20 data rows, with no
            // leftover template rows.
            Assert.Equal(22, sheet.LastRowNum);
        }

        [Fact]
        public void EmptyListOrUnitIsRefused()
        {
            string path = null;
            MakeTable table = new MakeTable();
            // CreateTable refuses an empty list, and SignetUsedTable refuses null. The blank unit
            // " " is refused even when the list holds a record.
            Assert.Equal("历史记录为空", Assert.Throws<Exception>(() => table.CreateTable(new List<DisposableLHistoryModel>(), ref path)).Message);
            Assert.Equal("印章使用记录为空！", Assert.Throws<Exception>(() => table.SignetUsedTable(null, ref path, "某某公司")).Message);
            Assert.Equal("印章隶属单位为空！", Assert.Throws<Exception>(() => table.SignetUsedTable(new List<ModelSignet_Use> { Used(1) }, ref path, " ")).Message);
        }
    }
}
