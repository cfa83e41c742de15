/*
 * Checks the one-time password generators in DisposablePassword. The result is a six-digit code
 * that changes with the seal id and the password, and PublicCreate and AdministrativeCreate agree
 * for equal inputs. FinanceCreate equals a Register.MDANumberEncrypt digest of the joined inputs
 * and the current month. An empty department is refused with ArgumentNullException.
 */
using System;
using GCHost.Ghostc.UnReversible;
using Seal.SoftDog.AllHelper;
using Xunit;

namespace SealSoftDog.Tests
{
    public class DisposablePasswordTests
    {
        [Fact]
        public void OneTimePasswordsFollowDaySealAndPassword()
        {
            string today = DisposablePassword.PublicCreate("财务部", "1100000000001", "12345678");
            Assert.Matches("^[0-9]{6}$", today);
            Assert.Equal(today, DisposablePassword.AdministrativeCreate("财务部", "1100000000001", "12345678"));
            Assert.NotEqual(today, DisposablePassword.PublicCreate("财务部", "1100000000002", "12345678"));
            Assert.NotEqual(today, DisposablePassword.PublicCreate("财务部", "1100000000001", "87654321"));

            // 财务章：按单据、按月
            string finance = DisposablePassword.FinanceCreate("财务部", "1100000000001", "BX001", "12345678");
            // The department, seal id, bill id and password are joined with '-', then "-Month" and
            // the yyyyMM of now are appended, and the whole is reduced to 6 digits. The code
            // therefore holds for a whole month and changes with each bill.
            Assert.Equal(Register.MDANumberEncrypt("财务部-1100000000001-BX001-12345678-Month" + DateTime.Now.ToString("yyyyMM"), 6), finance);
            Assert.NotEqual(finance, DisposablePassword.FinanceCreate("财务部", "1100000000001", "BX002", "12345678"));

            // The exception names the department parameter.
            Assert.Equal("department", Assert.Throws<ArgumentNullException>(() => DisposablePassword.PublicCreate("", "1100000000001", "12345678")).ParamName);
        }
    }
}
