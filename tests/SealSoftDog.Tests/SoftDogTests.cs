/*
 * Exercises the SoftDog key class, and the lower DSoftDog cell access, against a key file that
 * TestKey.Prepare resets before each scenario. Each test therefore starts from an empty key that
 * opens with KeyPassword. WrittenKey opens the key and writes one corporation record with a hard
 * password. The tests then check password checks, the stored corporation fields, soft password
 * changes and clearing.
 */
using System;
using Seal.SoftDog.BLL;
using Seal.SoftDog.Dal;
using Xunit;

namespace SealSoftDog.Tests
{
    public class SoftDogTests
    {
        private const string KeyPassword = "98213473";
        private const string CorpId = "110101200001";
        private const string CorpName = "某某科技有限公司";

        /// <summary>
        /// Prepare must run before Init because it resets the shared key file. The asserts make a
        /// failed open or write stop the test here rather than in a later check.
        /// </summary>
        private static SoftDog WrittenKey()
        {
            TestKey.Prepare(KeyPassword);
            SoftDog dog = new SoftDog();
            Assert.True(dog.Init(KeyPassword));
            Assert.True(dog.Write(CorpId, CorpName, "12345678"));
            return dog;
        }

        [Fact]
        public void KeyOpensOnlyWithItsPassword()
        {
            SoftDog dog = WrittenKey();
            SoftDog stranger = new SoftDog();
            // A second instance that fails Init reads empty strings for the id and password, and
            // Clear throws on it. The first instance keeps reading the record.
            Assert.False(stranger.Init("12345678"));
            Assert.Equal("", stranger.GetCorporationId());
            Assert.Equal("", stranger.GetPassword());
            Assert.Throws<Exception>(() => stranger.Clear());
            Assert.Equal(CorpName, dog.GetCorporationName());

            Assert.True(stranger.Init(KeyPassword));
            // Init succeeded on the line above, so this exception comes from the wrong old
            // password, not from an unopened key.
            Assert.Equal("对不起您输入的旧密码有误，请重新输入", Assert.Throws<Exception>(() => stranger.PhysicsPassword("00000000", "11111111")).Message);
            // After the physical password changes, a new instance fails to open with the old
            // password and opens with the new one. The instance that was already open still reads
            // the corporation id.
            Assert.True(dog.PhysicsPassword(KeyPassword, "24681357"));
            Assert.False(new SoftDog().Init(KeyPassword));
            Assert.True(new SoftDog().Init("24681357"));
            Assert.Equal(CorpId, dog.GetCorporationId());
        }

        [Fact]
        public void WritesTheCorporation()
        {
            SoftDog dog = WrittenKey();
            Assert.Equal(CorpId, dog.GetCorporationId());
            Assert.Equal(CorpName, dog.GetCorporationName());
            Assert.Equal("12345678", dog.GetPassword());
            // Right after Write no soft password is set. IsPasswordNull is true and
            // GetSoftPassword is empty, while GetPassword returns the hard password that Write was
            // given.
            Assert.True(dog.IsPasswordNull());
            Assert.Equal("", dog.GetSoftPassword());

            // Two ids are refused with InvalidOperationException: one of 11 characters, and one of
            // 12 characters that contains a letter. An empty name is refused with
            // ArgumentNullException naming CorporationName. None of these refused writes changes
            // the stored name.
            Assert.Throws<InvalidOperationException>(() => dog.Write("11010120000", CorpName, "1"));
            Assert.Throws<InvalidOperationException>(() => dog.Write("11010120000A", CorpName, "1"));
            Assert.Equal("CorporationName", Assert.Throws<ArgumentNullException>(() => dog.Write(CorpId, "", "1")).ParamName);
            Assert.Equal(CorpName, dog.GetCorporationName());
        }

        [Fact]
        public void SoftPasswordIsSetChangedAndCleared()
        {
            SoftDog dog = WrittenKey();
            // Password sets the soft password only when its first argument matches the hard
            // password that WrittenKey stored. Here 87654321 does not match, so nothing is set.
            Assert.False(dog.Password("87654321", "654321"));
            Assert.True(dog.Password("12345678", "654321"));
            Assert.Equal("654321", dog.GetSoftPassword());
            Assert.False(dog.IsPasswordNull());
            Assert.Equal("12345678", dog.GetPassword());

            // ChangePassword needs the current soft password, so 123456 fails and 654321 succeeds,
            // replacing it with 135.
            Assert.False(dog.ChangePassword("123456", "1357"));
            Assert.True(dog.ChangePassword("654321", "135"));
            Assert.Equal("135", dog.GetSoftPassword());

            // ClearPassword removes only the soft password and keeps the hard password and the
            // name. Clear then wipes the corporation record as well.
            Assert.True(dog.ClearPassword());
            Assert.True(dog.IsPasswordNull());
            Assert.Equal("12345678", dog.GetPassword());
            Assert.Equal(CorpName, dog.GetCorporationName());

            Assert.True(dog.Clear());
            Assert.Equal("", dog.GetCorporationId());
            Assert.True(dog.IsPasswordNull());
        }

        [Fact]
        public void ClearingCellsClearsTheEndCell()
        {
            TestKey.Prepare(KeyPassword);
            DSoftDog key = new DSoftDog();
            Assert.True(key.Init(KeyPassword));
            // Nine bytes are written from cell 24 with end cell 25. After Clear(24, 25), reading
            // that range returns sixteen zero bytes, so the end cell is wiped too.
            Assert.True(key.SoftDogWrite(24, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, 25));
            Assert.True(key.Clear(24, 25));
            Assert.Equal(new byte[16], key.SoftDogRead(24, 25));
            key.SoftDogClose();
        }
    }
}
