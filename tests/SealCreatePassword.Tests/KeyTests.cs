using System;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using SealSoftDog.Tests;
using Xunit;

namespace SealCreatePassword.Tests
{
    /// <summary>
    /// The USB key stand-in (stubs/NuDisk21), prepared and written by 002's key manager as the
    /// key is issued: corporation, fixed password 12345678, variable password 654321.
    /// </summary>
    public class KeyTests
    {
        /// <summary>The password Login hands InitDataSource.</summary>
        private const string LoginKeyPassword = "98213473";
        /// <summary>The password Server.SoftDog holds when the windows make one without Init.</summary>
        private const string ServerKeyPassword = "<SOFTDOG_PASSWORD>";
        private const string CorpName = "某某科技有限公司";

        private static void IssueKey(string keyPassword, string corpName = CorpName)
        {
            // The key keeps the first 8 bytes of a password.
            TestKey.Prepare(keyPassword.Length > 8 ? keyPassword.Substring(0, 8) : keyPassword);
            Seal.SoftDog.BLL.SoftDog manager = new Seal.SoftDog.BLL.SoftDog();
            Assert.True(manager.Init(keyPassword));
            Assert.True(manager.Write("130500000001", corpName, "12345678"));
            Assert.True(manager.Password("12345678", "654321"));
        }

        private static ModelSoftDogModel Read(string keyPassword)
        {
            SoftdogDataProvider provider = new SoftdogDataProvider();
            provider.InitDataSource(keyPassword);
            return provider.GetData();
        }

        [Fact]
        public void KeyLoginReadsTheKey()
        {
            IssueKey(LoginKeyPassword);
            // Login.Window_Loaded, then btnLogin_Click compares with both passwords.
            ModelSoftDogModel data = Read(LoginKeyPassword);
            Assert.Equal(CorpName, data.CorpName);
            Assert.Equal("12345678", data.FixedPassword);
            Assert.Equal("654321", data.VariablePassword);

            Assert.Equal("密码管家连接失败", Assert.Throws<Exception>(() => Read("00000000")).Message);
        }

        [Fact]
        public void ChangePasswordNeedsTheOldOne()
        {
            IssueKey(ServerKeyPassword);
            // WinModifyPassword.btnOK_Click
            Assert.False(new SoftDog().ChangePassword("111111", "1357"));
            Assert.Equal("654321", Read(ServerKeyPassword).VariablePassword);
            Assert.True(new SoftDog().ChangePassword("654321", "1357"));
            Assert.True(new SoftDog().ChangePassword("12345678", "2468"));

            ModelSoftDogModel data = Read(ServerKeyPassword);
            Assert.Equal("2468", data.VariablePassword);
            Assert.Equal("12345678", data.FixedPassword);
            Assert.Equal("130500000001", data.CorpId);
            Assert.Equal(CorpName, data.CorpName);
        }

        [Fact]
        public void ChangePasswordFailsWhenTheKeyKeepsTheOldOne()
        {
            // A name of 51 characters fits the key; a new password of 9 characters does not.
            IssueKey(ServerKeyPassword, new string('某', 51));
            Assert.False(new SoftDog().ChangePassword("654321", "135792468"));
            Assert.Equal("654321", Read(ServerKeyPassword).VariablePassword);
        }

        [Fact]
        public void ClearPasswordSetsANewOne()
        {
            IssueKey(ServerKeyPassword);
            // WinResetPassword.btnOK_Click, once the fixed password was given.
            Assert.True(new SoftDog().ClearPassword("8642"));

            ModelSoftDogModel data = Read(ServerKeyPassword);
            Assert.Equal("8642", data.VariablePassword);
            Assert.Equal("12345678", data.FixedPassword);
            Assert.Equal(CorpName, data.CorpName);
        }
    }
}
