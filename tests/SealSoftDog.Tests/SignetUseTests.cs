/*
 * Tests the Signet_Use and Signet_Annex business objects on the shared connection. Prepare creates
 * a TestDatabase, sets Connection, adds one entry to each of four code lists, and assigns new
 * static signet_record and signetAnnex instances. The tests cover adding records and their annexes
 * together, replacing a record by adding its id again, rollback when an annex insert fails, and
 * updates with or without a new date. They also cover annex search and delete. Passing
 * DateTime.MaxValue as start and DateTime.MinValue as end applies no date filter, while a reversed
 * real range throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.BLL;
using Seal.SoftDog.Model;
using Xunit;

namespace SealSoftDog.Tests
{
    public class SignetUseTests
    {
        /// <summary>
        /// The code fields are "1", the number each list gives its first entry in Prepare. Searches
        /// therefore resolve them to 公章, 办公室, 张三 and 李四.
        /// </summary>
        private static ModelSignet_Use Record(string usedId, DateTime sealDate, string sendToUnits)
        {
            return new ModelSignet_Use
            {
                UsedId = usedId, SealDate = sealDate, SignetId = "1100000000001", SignetContent = "某某公司公章",
                SignetType = "1", SendToUnits = sendToUnits, SealReason = "报送材料", SealNumber = "2",
                UseSection = "1", SignetCustodian = "1", SignetUser = "1"
            };
        }

        private static ModelAnnex Annex(string usedId, string fileName, DateTime createDate)
        {
            // Only the record id, file name and date vary. Extension and size are fixed.
            return new ModelAnnex { UsedId = usedId, FileName = fileName, Extension = ".pdf", CreateDate = createDate, Size = "12KB" };
        }

        /// <summary>
        /// 库中的字典与两个业务对象，如宿主程序启动时那样创建
        /// </summary>
        private static TestDatabase Prepare()
        {
            TestDatabase db = TestDatabase.Create();
            Connection.SetConnectString(db.ConnectionString);
            CodeShare codes = new CodeShare();
            codes.Add_SignetType("公章");
            codes.Add_Section("办公室");
            codes.Add_Custodian("张三");
            codes.Add_User("李四");
            // The static instances are replaced after SetConnectString, so none is carried over
            // from an earlier test.
            Signet_Annex.signetAnnex = new Signet_Annex();
            Signet_Use.signet_record = new Signet_Use();
            return db;
        }

        [Fact]
        public void RecordsAddSearchUpdateAndRead()
        {
            using (Prepare())
            {
                Signet_Use use = Signet_Use.signet_record;
                DateTime march = new DateTime(2024, 3, 1, 9, 30, 0);
                Assert.True(use.Add(Record("U1", march, "市税务局"), new List<ModelAnnex> { Annex("U1", "a", march), Annex("U1", "b", march) }));
                // A null annex list is accepted, and the record is stored with no annexes.
                Assert.True(use.Add(Record("U2", new DateTime(2024, 5, 2, 8, 0, 0), "开户银行"), null));

                // The unit filter matches part of the name: "税务" finds "市税务局".
                DataTable byText = use.Search(DateTime.MaxValue, DateTime.MinValue, SendToUnits: "税务");
                Assert.Equal("U1", byText.Rows.Cast<DataRow>().Single()["UsedId"]);
                Assert.Equal("公章", byText.Rows[0]["SignetTypeName"]);
                Assert.Equal("李四", byText.Rows[0]["UserName"]);
                // Convert.ToInt64 keeps the check independent of which integer type the count
                // column comes back as. The count is the two annexes added with U1.
                Assert.Equal(2L, Convert.ToInt64(byText.Rows[0]["AnnexNumber"]));
                DataTable byDate = use.Search(new DateTime(2024, 4, 1), new DateTime(2024, 6, 1));
                Assert.Equal("U2", byDate.Rows.Cast<DataRow>().Single()["UsedId"]);
                // Equal start and end still include a record stamped at exactly that instant, so
                // both bounds are inclusive.
                Assert.Single(use.Search(march, march, SealNumber: "2").Rows.Cast<DataRow>());
                Assert.Throws<Exception>(() => use.Search(new DateTime(2024, 6, 1), new DateTime(2024, 4, 1)));

                // U2 is both the later insert and the later seal date.
                Assert.Equal("U2", use.GetLastRecord().UsedId);
                // 参数按位置绑定：两个 @SignetType 分别是印章内容与印章种类
                ModelSignet_Use read = use.GetSignetRecord("U1");
                Assert.Equal("某某公司公章", read.SignetContent);
                Assert.Equal("1", read.SignetType);
                Assert.Equal(march, read.SealDate);
                Assert.True(use.isExist(read));
                // An unknown id gives null rather than an exception.
                Assert.Null(use.GetSignetRecord("U9"));

                // 再次添加同一编号：旧记录与旧附件被替换
                Assert.True(use.Add(Record("U1", march, "市税务局"), new List<ModelAnnex> { Annex("U1", "c", march) }));
                // Only annex "c" remains, so "a" and "b" were removed along with the old record.
                Assert.Equal("c", Signet_Annex.signetAnnex.GetAnnexInfo("U1").Rows.Cast<DataRow>().Single()["FileName"]);

                // 附件插入失败时整个事务回滚
                Assert.ThrowsAny<Exception>(() => use.Add(Record("U3", march, "某单位"), new List<ModelAnnex> { Annex("U3", "d", march), Annex("U3", "d", march) }));
                Assert.False(use.isExist(Record("U3", march, null)));
                Assert.Equal(0, Signet_Annex.signetAnnex.GetAnnexInfo("U3").Rows.Count);

                ModelSignet_Use changed = Record("U2", new DateTime(2024, 5, 3, 10, 0, 0), "人民银行");
                // Update replaces U2's annexes. U2 had none, and afterwards it has exactly one.
                Assert.True(use.Update(changed, new List<ModelAnnex> { Annex("U2", "e", march) }));
                Assert.Equal("人民银行", use.GetSignetRecord("U2").SendToUnits);
                Assert.Equal(1, Signet_Annex.signetAnnex.GetAnnexInfo("U2").Rows.Count);
                // Updating an id that does not exist throws.
                Assert.ThrowsAny<Exception>(() => use.Update(Record("U9", march, "无"), null));
            }
        }

        [Fact]
        public void UpdateWithoutANewDateKeepsTheDate()
        {
            using (Prepare())
            {
                Signet_Use use = Signet_Use.signet_record;
                DateTime march = new DateTime(2024, 3, 1, 9, 30, 0);
                Assert.True(use.Add(Record("U1", march, "市税务局"), null));
                // DateTime.MaxValue：不改盖章日期，只改其余字段
                Assert.True(use.Update(Record("U1", DateTime.MaxValue, "人民银行"), null));
                ModelSignet_Use read = use.GetSignetRecord("U1");
                Assert.Equal(march, read.SealDate);
                Assert.Equal("人民银行", read.SendToUnits);
            }
        }

        [Fact]
        public void AnnexesAddSearchAndDelete()
        {
            using (Prepare())
            {
                Signet_Annex annexes = Signet_Annex.signetAnnex;
                ModelAnnex first = Annex("U1", "合同.pdf", new DateTime(2024, 3, 1, 9, 0, 0));
                // isExist is false before the insert and true after it.
                Assert.False(annexes.isExist(first));
                Assert.True(annexes.Add(first));
                Assert.True(annexes.Add(Annex("U1", "发票.pdf", new DateTime(2024, 5, 1, 9, 0, 0))));
                Assert.True(annexes.isExist(first));

                Assert.Equal(2, annexes.GetAnnexInfo("U1").Rows.Count);
                DataTable april = annexes.Search(new DateTime(2024, 4, 1), new DateTime(2024, 6, 1));
                Assert.Equal("发票.pdf", april.Rows.Cast<DataRow>().Single()["FileName"]);
                Assert.Equal(new DateTime(2024, 5, 1, 9, 0, 0), april.Rows[0]["CreateDate"]);
                // The MaxValue/MinValue pair skips the date filter. Every other filter matches the
                // first annex.
                Assert.Equal("12KB", annexes.Search(DateTime.MaxValue, DateTime.MinValue, "U1", "合同.pdf", ".pdf", "12KB").Rows[0]["Size"]);
                Assert.Throws<Exception>(() => annexes.Search(new DateTime(2024, 6, 1), new DateTime(2024, 4, 1)));
                // A blank UsedId is refused.
                Assert.Throws<Exception>(() => annexes.Add(Annex(" ", "x", DateTime.Now)));

                // The first argument is null. Delete returns true when a row was removed and false
                // once it is already gone.
                Assert.True(annexes.Delete(null, "U1", "合同.pdf"));
                Assert.False(annexes.Delete(null, "U1", "合同.pdf"));
                Assert.Equal(1, annexes.GetAnnexInfo("U1").Rows.Count);
            }
        }
    }
}
