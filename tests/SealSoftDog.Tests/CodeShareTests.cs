/*
 * Checks CodeShare against an empty TestDatabase. Adding a code fills the static CODE_ lists, and
 * new numbers follow the highest existing number. Lookups work by name and by number. Deletes are
 * checked after reloading the lists with SetCODE. CodeShare methods take no connection string, so
 * Connection.SetConnectString is called first.
 */
using System;
using System.Linq;
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.BLL;
using Xunit;

namespace SealSoftDog.Tests
{
    public class CodeShareTests
    {
        [Fact]
        public void CodesLoadNumberFindAndDelete()
        {
            using (TestDatabase db = TestDatabase.Create())
            {
                Connection.SetConnectString(db.ConnectionString);
                CodeShare codes = new CodeShare();
                Assert.Empty(CodeShare.CODE_SignetType);

                Assert.True(codes.Add_SignetType("公章"));
                // The first code in an empty table is numbered "1".
                Assert.Equal("1", CodeShare.CODE_SignetType.Single().Value);
                // 编号按 int(BH) 排序，新编号接在最大编号之后
                Assert.True(codes.Add_User("张三", "9"));
                Assert.True(codes.Add_User("李四", "10"));
                // With no number given, the next one follows the numeric maximum. Sorting as int
                // puts 10 above 9, so the new user gets "11" and not "10".
                Assert.True(codes.Add_User("王五"));
                Assert.Equal(new[] { "9", "10", "11" }, CodeShare.CODE_User.Select(c => c.Value));

                Assert.Equal("王五", codes.GetName("User", "11"));
                Assert.Equal("1", codes.GetValue("SignetType", "公章"));
                Assert.Equal("编号[12]在字典中不存在或已删除", Assert.Throws<Exception>(() => codes.GetName("User", "12")).Message);
                Assert.Equal("内容[赵六]在字典中不存在或已删除", Assert.Throws<Exception>(() => codes.GetValue("User", "赵六")).Message);

                Assert.True(codes.Delete("CODE_User", "9"));
                // Delete returns false when no row matched, as here after the first delete removed
                // "9".
                Assert.False(codes.Delete("CODE_User", "9"));
                // The list is read again before it is checked, so it reflects the database after
                // the delete.
                codes.SetCODE();
                Assert.Equal(new[] { "10", "11" }, CodeShare.CODE_User.Select(c => c.Value));
                // Delete with only a table name clears the whole table.
                Assert.True(codes.Delete("CODE_User"));
                codes.SetCODE();
                Assert.Empty(CodeShare.CODE_User);
            }
        }
    }
}
