/*
 * Inserts two history records into a TestDatabase through SignetInfo, then checks Search by type
 * name, by time range with content, by department and by id. It also checks that bad arguments are
 * refused. A search with no match returns null, not an empty list, and CreateTime comes back to
 * the minute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seal.SoftDog.BLL;
using Seal.SoftDog.Model;
using Xunit;

namespace SealSoftDog.Tests
{
    public class SignetInfoTests
    {
        /// <summary>
        /// Only content, type name and creation time vary. The id and department are shared, which
        /// is why the department search finds both records.
        /// </summary>
        private static DisposableLHistoryModel History(string content, string typeName, string createTime)
        {
            return new DisposableLHistoryModel
            {
                SignetId = "1100000000001", SignetContent = content, SignetTypeName = typeName, SignetSpecification = "40mm",
                DepartmentName = "财务部", BillTypeName = "报销单", DueTime = "Month", Comment = "", CreateTime = createTime
            };
        }

        [Fact]
        public void HistoryInsertsAndSearches()
        {
            using (TestDatabase db = TestDatabase.Create())
            {
                SignetInfo info = new SignetInfo();
                Assert.True(info.Insert(History("某某公司财务专用章", "财务专用章", "2024-03-01 10:20:00"), db.ConnectionString));
                Assert.True(info.Insert(History("某某公司公章", "公章", "2024-05-02 08:00:00"), db.ConnectionString));

                // 类型名：去掉“专用章”，否则去掉最后一个字，再模糊查找
                Assert.Equal("某某公司财务专用章", info.Search(new Dictionary<string, string> { { "SignetTypeName", "财务专用章" } }, db.ConnectionString).Single().SignetContent);
                // "公章" loses its last character and becomes "公". It then matches the "公章" type
                // name but not "财务专用章", which is why a single record is found.
                Assert.Equal("某某公司公章", info.Search(new Dictionary<string, string> { { "SignetTypeName", "公章" } }, db.ConnectionString).Single().SignetContent);

                // The content "公司" matches both records, but the April–June range keeps only the
                // May record.
                var inMay = info.Search(new Dictionary<string, string> { { "StartTime", "2024-04-01" }, { "EndTime", "2024-06-01" }, { "SignetContent", "公司" } }, db.ConnectionString).Single();
                // The seconds are dropped from the stored creation time when it is read back.
                Assert.Equal("2024-05-02 08:00", inMay.CreateTime);
                Assert.Equal("Month", inMay.DueTime);
                Assert.Equal(2, info.Search(new Dictionary<string, string> { { "DepartmentName", "财务部" } }, db.ConnectionString).Count);
                Assert.Null(info.Search(new Dictionary<string, string> { { "SignetId", "0" } }, db.ConnectionString));
            }
            // A null record is refused before the connection string "x" is ever used.
            Assert.Equal("使用记录不能不空", Assert.Throws<Exception>(() => new SignetInfo().Insert(null, "x")).Message);
            Assert.Equal("连接字符串不能空", Assert.Throws<Exception>(() => new SignetInfo().Search(new Dictionary<string, string>(), "")).Message);
        }
    }
}
