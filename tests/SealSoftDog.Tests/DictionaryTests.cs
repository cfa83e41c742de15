/*
 * Reads area codes, departments and telephone numbers from a TestDatabase seeded with INSERT
 * statements, then checks empty and invalid input. Empty tables make GetAreaCode and GetDepartment
 * return null rather than an empty list. GetTelephone returns null for an area code that has no
 * rows. Each reader checks its arguments and throws a plain Exception with its own message.
 */
using System;
using System.Linq;
using Seal.SoftDog.BLL;
using Xunit;

namespace SealSoftDog.Tests
{
    public class DictionaryTests
    {
        [Fact]
        public void AreaDepartmentAndTelephoneRead()
        {
            using (TestDatabase db = TestDatabase.Create(
                "INSERT INTO CODE_AREA VALUES ('0571', '杭州', '浙江')",
                "INSERT INTO CODE_Department VALUES ('01', '财务部', '负责报销')",
                "INSERT INTO Telphone VALUES ('0571', '88880001')",
                "INSERT INTO Telphone VALUES ('0571', '88880002')"))
            {
                var area = AreaCode.code.GetAreaCode(db.ConnectionString).Single();
                // The three columns map, in insert order, onto Value, Name and Comment.
                Assert.Equal(new[] { "0571", "杭州", "浙江" }, new[] { area.Value, area.Name, area.Comment });
                var department = new Department().GetDepartment(db.ConnectionString).Single();
                Assert.Equal(new[] { "01", "财务部", "负责报销" }, new[] { department.Value, department.Name, department.Memo });
                // Both numbers stored for 0571 come back as strings in the order asserted.
                Assert.Equal(new[] { "88880001", "88880002" }, new Telephone().GetTelephone(db.ConnectionString, "0571"));
                Assert.Null(new Telephone().GetTelephone(db.ConnectionString, "010"));
            }
            using (TestDatabase empty = TestDatabase.Create())
            {
                Assert.Null(AreaCode.code.GetAreaCode(empty.ConnectionString));
                Assert.Null(new Department().GetDepartment(empty.ConnectionString));
            }
            // A whitespace-only connection string counts as empty, the same as null on the next
            // line.
            Assert.Equal("连接字符串为空！", Assert.Throws<Exception>(() => AreaCode.code.GetAreaCode(" ")).Message);
            Assert.Equal("连接字符串为空！", Assert.Throws<Exception>(() => new Department().GetDepartment(null)).Message);
            // The area code is checked before the connection string: "x" could not be used to
            // connect, yet the area-code message is the one raised.
            Assert.Equal("区号不能为空", Assert.Throws<Exception>(() => new Telephone().GetTelephone("x", "")).Message);
            Assert.Equal("数据库连接字符串不能为空", Assert.Throws<Exception>(() => new Telephone().GetTelephone("", "0571")).Message);
        }
    }
}
