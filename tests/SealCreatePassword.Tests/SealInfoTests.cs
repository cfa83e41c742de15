/*
 * Replays the program's seal import and account login against a fresh database. Import deletes the
 * stored seals, adds the account from an anonymous-object factory, then adds the new seal list.
 * The tests check that a second import replaces the seals and keeps one account, that login
 * matches by name or USCC with the password, and that a password change keeps OldPassword.
 * Reflector.MappingModel is checked on its own for converting between differently typed
 * properties.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.CompilerServices;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using Xunit;

// MainWindow hands AddAcountInfo an anonymous object read through dynamic inside the program; the
// tests build the same object here, so the program may see this assembly's anonymous types.
[assembly: InternalsVisibleTo("SealCreatePassword")]

namespace SealCreatePassword.Tests
{
    public class SealInfoTests
    {
        /// <summary>Login.organization as the account login fills it.</summary>
        private static dynamic Organization(string password)
        {
            dynamic organization = new ExpandoObject();
            organization.OrganizationId = "130500000001";
            organization.OrganizationName = "测试机构";
            organization.OrganizationUSCC = "91130500MA0000000X";
            organization.OrganizationPassword = password;
            return organization;
        }

        private static ModelSealInfo Seal(string id, string content, string type)
        {
            return new ModelSealInfo { SealId = id, SealContent = content, SealTypeName = type };
        }

        /// <summary>MainWindow.rbImportData_Click once the service has answered.</summary>
        private static bool Import(string connectionString, dynamic organization, List<ModelSealInfo> listSealInfo)
        {
            // Stored seals are deleted only when GetSealInfo returns a list at all; its content is
            // not looked at.
            List<ModelSealInfo> listAddSealInfo = ServerSealInfo.serverSealInfo.GetSealInfo(connectionString);
            if (listAddSealInfo != null)
            {
                ServerSealInfo.serverSealInfo.DelectAllSealInfo(connectionString);
            }
            // The lambda reads organization's members only when AddAcountInfo invokes it, and it
            // returns an anonymous type defined in this assembly.
            ServerSealInfo.serverSealInfo.AddAcountInfo(connectionString, () => new { Id = organization.OrganizationId, Name = organization.OrganizationName, USCC = organization.OrganizationUSCC, Password = organization.OrganizationPassword });
            return ServerSealInfo.serverSealInfo.AddListSealInfo(connectionString, listSealInfo);
        }

        [Fact]
        public void ImportReplacesAccountAndSeals()
        {
            using (ProgramDatabase db = new ProgramDatabase())
            {
                Assert.True(Import(db.ConnectionString, Organization("123456"), new List<ModelSealInfo> { Seal("1305000000011", "测试机构", "公章") }));
                // This second import on the same database must replace the first seal with these
                // two. GetSealAccount must still hold a single account, so the account is not
                // added twice.
                Assert.True(Import(db.ConnectionString, Organization("123456"), new List<ModelSealInfo>
                {
                    Seal("1305000000022", "测试机构财务专用章", "财务专用章"),
                    Seal("1305000000033", "测试机构合同专用章", "合同专用章")
                }));

                List<ModelSealInfo> seals = ServerSealInfo.serverSealInfo.GetSealInfo(db.ConnectionString);
                // ConvertAll keeps GetSealInfo's order, and the test expects the seals back in
                // insertion order.
                Assert.Equal(new[] { "1305000000022", "1305000000033" }, seals.ConvertAll(s => s.SealId));
                Assert.Equal("测试机构财务专用章", seals[0].SealContent);
                Assert.Equal("财务专用章", seals[0].SealTypeName);
                Assert.Single(ServerSealInfo.serverSealInfo.GetSealAccount(db.ConnectionString));
            }
        }

        [Fact]
        public void AccountLoginUsesTheImportedAccount()
        {
            using (ProgramDatabase db = new ProgramDatabase())
            {
                // No local account yet: Login asks the seal service instead.
                Assert.Empty(ServerSealInfo.serverSealInfo.GetSealAccount(db.ConnectionString));

                Import(db.ConnectionString, Organization("123456"), new List<ModelSealInfo> { Seal("1305000000011", "测试机构", "公章") });
                List<ModelSealAccount> accounts = ServerSealInfo.serverSealInfo.GetSealAccount(db.ConnectionString);
                // Login.btnLogin_Click: name or USCC, with the password.
                System.Func<string, string, bool> login = (user, password) =>
                    accounts.Exists(x => (x.Name == user || x.USCC == user) && x.Password == password);
                // The same password matches through either the name or the USCC, while a wrong
                // password or an unknown name fails.
                Assert.True(login("测试机构", "123456"));
                Assert.True(login("91130500MA0000000X", "123456"));
                Assert.False(login("测试机构", "654321"));
                Assert.False(login("其他机构", "123456"));
                Assert.Equal("130500000001", accounts[0].Id);
                // Right after import, OldPassword equals the imported password.
                Assert.Equal("123456", accounts[0].OldPassword);
            }
        }

        /// <summary>
        /// CountText and CountNumber share the name Count with different types, string and int, so
        /// MappingModel must convert the value.
        /// </summary>
        private class CountText
        {
            public string Count { get; set; }
        }

        private class CountNumber
        {
            public int Count { get; set; }
            public int Total { get; set; }
        }

        [Fact]
        public void MappingModelConvertsDifferentlyTypedProperties()
        {
            CountNumber byName = new CountNumber();
            // Without rules, Count is matched by name and the text "5" becomes the int 5.
            Reflector.MappingModel(new CountText { Count = "5" }, byName);
            Assert.Equal(5, byName.Count);

            CountNumber byRule = new CountNumber();
            // The rule's key is the target member and its value the source member, so "7" from
            // Count lands in Total as 7.
            Reflector.MappingModel(new CountText { Count = "7" }, byRule, new Dictionary<string, string> { { "Total", "Count" } });
            Assert.Equal(7, byRule.Total);
        }

        [Fact]
        public void ChangeAccountPassWordKeepsTheOldPassword()
        {
            using (ProgramDatabase db = new ProgramDatabase())
            {
                Import(db.ConnectionString, Organization("123456"), new List<ModelSealInfo> { Seal("1305000000011", "测试机构", "公章") });

                // Password becomes 654321, while OldPassword still reads 123456, the value set at
                // import.
                Assert.True(ServerSealInfo.serverSealInfo.ChangeAccountPassWord(db.ConnectionString, "654321"));
                ModelSealAccount account = ServerSealInfo.serverSealInfo.GetSealAccount(db.ConnectionString)[0];
                Assert.Equal("654321", account.Password);
                Assert.Equal("123456", account.OldPassword);
            }
        }
    }
}
