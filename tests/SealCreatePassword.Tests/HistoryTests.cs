/*
 * Seeds a fresh program database with history rows and queries it through
 * ServerSealDisposableHistory. Search replays the log window: it builds the same key/value filter
 * dictionary, with the window's default date range, and returns the matching seal ids sorted. The
 * asserts pin down how each filter box and the date range narrow the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using Xunit;

namespace SealCreatePassword.Tests
{
    public class HistoryTests
    {
        /// <summary>
        /// Values are formatted straight into the SQL text. The last column gets due minus one
        /// hour, so a due time of today 00:00:00 gives yesterday 23:00:00.
        /// </summary>
        private static string Row(string id, string content, string type, string op, DateTime due, string note)
        {
            return string.Format("INSERT INTO Seal_DisposableHistory VALUES ('{0}', '{1}', '{2}', '{3}', '{4:yyyy-MM-dd HH:mm:ss}', '{5}', '{6:yyyy-MM-dd HH:mm:ss}')",
                id, content, type, op, due, note, due.AddHours(-1));
        }

        /// <summary>WinLogPassword.btnSelect_Click with the window's default date range.</summary>
        private static List<string> Search(string connectionString, string content, string id, string type)
        {
            // Begin is midnight seven days back, built by formatting and reparsing. Finish is
            // 23:59:59 today. Both reach the search as text from ToString, so the current
            // culture's format is used.
            DateTime? begin = DateTime.Parse(DateTime.Now.AddDays(-7).ToString("yyyy/MM/dd 00:00:00"));
            DateTime? finish = DateTime.Today.AddDays(1).AddSeconds(-1);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SealContent", content);
            dic.Add("SealId", id);
            dic.Add("SealTypeName", type);
            dic.Add("StartTime", begin.ToString());
            dic.Add("EndTime", finish.ToString());
            return ServerSealDisposableHistory.serverSealDisposableHistory.SearchSealDisposableHistory(connectionString, dic)
                .Select(h => h.SealId).OrderBy(s => s).ToList();
        }

        [Fact]
        public void SearchFiltersLikeTheLogWindow()
        {
            // The third row is 30 days old, so it falls outside the range and never appears.
            using (ProgramDatabase db = new ProgramDatabase(
                Row("1305000000011", "测试机构", "公章", "张三", DateTime.Today, "备注一"),
                Row("1305000000022", "测试机构财务专用章", "财务专用章", "李四", DateTime.Today.AddDays(-2), ""),
                Row("1305000000033", "测试机构", "公章", "王五", DateTime.Today.AddDays(-30), "")))
            {
                string c = db.ConnectionString;
                // 公章 returns only 0011 while 专用章 matches 财务专用章, so the type filter matches on part
                // of the name.
                Assert.Equal(new[] { "1305000000011" }, Search(c, "", "", "公章"));
                Assert.Equal(new[] { "1305000000022" }, Search(c, "", "", "专用章"));
                Assert.Equal(new[] { "1305000000022" }, Search(c, "财务", "", ""));
                Assert.Equal(new[] { "1305000000022" }, Search(c, "", "0022", ""));
                // Empty boxes match every record in the date range.
                Assert.Equal(new[] { "1305000000011", "1305000000022" }, Search(c, "", "", ""));

                Dictionary<string, string> dic = new Dictionary<string, string> { { "SealId", "0011" } };
                // Only SealId is given here. Single demands exactly one match, and the asserts
                // below check that every column is read back.
                ModelSealDisposableHistory history = ServerSealDisposableHistory.serverSealDisposableHistory.SearchSealDisposableHistory(c, dic).Single();
                Assert.Equal("张三", history.OperatorName);
                Assert.Equal("备注一", history.Note);
                Assert.Equal(DateTime.Today, history.DueTime);
                Assert.Equal("公章", history.SealTypeName);
            }
        }

        [Fact]
        public void LogWindowListsTheShippedSealTypes()
        {
            using (ProgramDatabase db = new ProgramDatabase())
            {
                // The database holds only the schema, so any seal types must come from that
                // script.
                Assert.NotEmpty(ServerCodeSealType.serverSealType.GetSealType(db.ConnectionString).Rows);
            }
        }
    }
}
