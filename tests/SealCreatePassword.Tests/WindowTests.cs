/*
 * Exercises the password and seal-registry services the way the desktop windows call them, each
 * test against its own ProgramDatabase that is disposed when the using block ends. Create issues a
 * one-time password for a seal through CreatePassword and then logs it with
 * AddSealDisposableHistory, so the history search later sees exactly what was issued. The first
 * test checks that the seal type picks the DisposablePassword generator and the due time, then
 * reads the log back. The second adds, lists and deletes a seal, and checks that deleting it again
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seal.SoftDog.AllHelper;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using Xunit;

namespace SealCreatePassword.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Department and Password feed both CreatePassword and the expected DisposablePassword
        /// calls, so the two sides must share these values or every password comparison fails.
        /// </summary>
        private const string Department = "某某科技有限公司";
        private const string Password = "12345678";

        private static ModelSealInfo Seal(string id, string content, string type)
        {
            return new ModelSealInfo { SealId = id, SealContent = content, SealTypeName = type };
        }

        /// <summary>WinDynamicPassword.btnCreate_Click after a key login: returns the password and its due time.</summary>
        private static Tuple<string, DateTime> Create(string connectionString, ModelSealInfo seal, string billId, string note)
        {
            // The due time chosen by CreatePassword is stored unchanged in the history record,
            // which is how the later DueTime check can see the date-only storage.
            DateTime dueTime;
            string pass = ServerSealDisposableHistory.serverSealDisposableHistory.CreatePassword(seal, Department, billId, Password, out dueTime);
            ServerSealDisposableHistory.serverSealDisposableHistory.AddSealDisposableHistory(connectionString, new ModelSealDisposableHistory
            {
                SealId = seal.SealId, SealContent = seal.SealContent, SealTypeName = seal.SealTypeName,
                OperatorName = Department, DueTime = dueTime, Note = note, CreateTime = DateTime.Now
            });
            return Tuple.Create(pass, dueTime);
        }

        [Fact]
        public void OneTimePasswordIsMadeByTheSealTypeAndLogged()
        {
            using (ProgramDatabase db = new ProgramDatabase())
            {
                ModelSealInfo official = Seal("1305000000011", "测试机构", "公章");
                ModelSealInfo finance = Seal("1305000000022", "测试机构财务专用章", "财务专用章");
                ModelSealInfo contract = Seal("1305000000033", "测试机构合同专用章", "合同专用章");
                // endOfDay is the last second of today, 23:59:59. endOfMonth is the first of this
                // month plus one month minus one second, so any day in March gives 31 March
                // 23:59:59.
                DateTime endOfDay = DateTime.Today.AddDays(1).AddSeconds(-1);
                DateTime endOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddSeconds(-1);

                Tuple<string, DateTime> made = Create(db.ConnectionString, official, "", "用印一");
                Assert.Equal(DisposablePassword.PublicCreate(Department, official.SealId, Password), made.Item1);
                Assert.Equal(endOfDay, made.Item2);

                made = Create(db.ConnectionString, finance, "BX001", "报销");
                Assert.Equal(DisposablePassword.FinanceCreate(Department, finance.SealId, "BX001", Password), made.Item1);
                // This guards that the finance branch really folds the bill id in, rather than
                // matching the public formula.
                Assert.NotEqual(DisposablePassword.PublicCreate(Department, finance.SealId, Password), made.Item1);
                Assert.Equal(endOfMonth, made.Item2);

                made = Create(db.ConnectionString, contract, "", "");
                // The contract seal is expected to use the administrative generator with an
                // end-of-day expiry, the same as the official seal.
                Assert.Equal(DisposablePassword.AdministrativeCreate(Department, contract.SealId, Password), made.Item1);
                Assert.Equal(endOfDay, made.Item2);

                // WinLogPassword.btnSelect_Click, its end date moved to the month's end.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("SealContent", "");
                dic.Add("SealId", "");
                dic.Add("SealTypeName", "");
                // The start is seven days ago at midnight, made by formatting with a fixed
                // 00:00:00 time and parsing it back. The nullable cast follows the window code and
                // prints the same text as a plain DateTime.
                dic.Add("StartTime", ((DateTime?)DateTime.Parse(DateTime.Now.AddDays(-7).ToString("yyyy/MM/dd 00:00:00"))).ToString());
                dic.Add("EndTime", ((DateTime?)endOfMonth).ToString());
                // Ordering by SealId makes the checks independent of the row order the search
                // returns. The ids ascend (…011, …022, …033) in the order the passwords were made,
                // so the expected arrays line up with the Create calls.
                List<ModelSealDisposableHistory> log = ServerSealDisposableHistory.serverSealDisposableHistory.SearchSealDisposableHistory(db.ConnectionString, dic)
                    .OrderBy(h => h.SealId).ToList();
                Assert.Equal(new[] { official.SealId, finance.SealId, contract.SealId }, log.Select(h => h.SealId));
                Assert.Equal(new[] { "公章", "财务专用章", "合同专用章" }, log.Select(h => h.SealTypeName));
                Assert.Equal(new[] { "用印一", "报销", "" }, log.Select(h => h.Note));
                Assert.All(log, h => Assert.Equal(Department, h.OperatorName));
                // The due time is kept as a date (DBDate).
                Assert.Equal(new[] { DateTime.Today, endOfMonth.Date, DateTime.Today }, log.Select(h => h.DueTime));
                // Only the first row's creation day is checked. All three were written moments ago
                // with DateTime.Now.
                Assert.Equal(DateTime.Today, log[0].CreateTime.Date);
            }
        }

        [Fact]
        public void SealIsAddedAndDeleted()
        {
            using (ProgramDatabase db = new ProgramDatabase())
            {
                // WinAddDelectSeal.btnAdd_Click, then btnDelect_Click on the selected row.
                ServerSealInfo.serverSealInfo.AddSealInfo(db.ConnectionString, Seal("1305000000044", "测试机构发票专用章", "发票专用章"));
                // Single fails if any other seal is present, so this depends on the fresh database
                // holding no seals.
                ModelSealInfo added = ServerSealInfo.serverSealInfo.GetSealInfo(db.ConnectionString).Single();
                Assert.Equal("1305000000044", added.SealId);
                Assert.Equal("测试机构发票专用章", added.SealContent);
                Assert.Equal("发票专用章", added.SealTypeName);

                ServerSealInfo.serverSealInfo.DelectSealInfo(db.ConnectionString, added.SealId);
                Assert.Empty(ServerSealInfo.serverSealInfo.GetSealInfo(db.ConnectionString));

                // Deleting an id that is already gone surfaces as a plain Exception with this
                // message, not as a silent no-op.
                Assert.Equal("印章信息删除失败！", Assert.Throws<Exception>(() => ServerSealInfo.serverSealInfo.DelectSealInfo(db.ConnectionString, added.SealId)).Message);
            }
        }
    }
}
