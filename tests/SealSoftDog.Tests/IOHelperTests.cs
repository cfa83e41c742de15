/*
 * Checks IOHelper's file routines inside a new temporary folder named by a GUID. One test encrypts
 * a small binary file, decrypts it over an existing file and compares the bytes, then checks that
 * a missing source raises InvalidOperationException. The other copies a directory tree, deletes
 * the copy even though it holds a read-only file, and leaves the source intact. Each test removes
 * its folder with DirDelete.
 */
using System;
using System.IO;
using Seal.SoftDog.AllHelper;
using Xunit;

namespace SealSoftDog.Tests
{
    public class IOHelperTests
    {
        private static string NewFolder()
        {
            // The "N" GUID format gives 32 hex digits without dashes, so tests do not share a
            // folder.
            string folder = Path.Combine(Path.GetTempPath(), "SealSoftDog.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void EncryptThenDecryptRestoresAFile()
        {
            string folder = NewFolder();
            string source = Path.Combine(folder, "History.db");
            // The bytes include 0x00, both sides of 0x7F/0x80, and 0xFF. A round trip that lost
            // high bits or treated the data as text would fail the comparison.
            byte[] content = { 0x00, 0x01, 0x7F, 0x80, 0xFF, 0x41, 0x42 };
            File.WriteAllBytes(source, content);

            IOHelper.Encrypt(source, Path.Combine(folder, "History.enc"));
            Assert.NotEqual(content, File.ReadAllBytes(Path.Combine(folder, "History.enc")));
            // History.out already holds text, so the byte comparison also shows that decryption
            // replaces existing content completely.
            File.WriteAllText(Path.Combine(folder, "History.out"), "older");
            IOHelper.Decrypt(Path.Combine(folder, "History.enc"), Path.Combine(folder, "History.out"));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(folder, "History.out")));

            string missing = Path.Combine(folder, "none.db");
            // The error message contains the missing path.
            Assert.Contains(missing, Assert.Throws<InvalidOperationException>(() => IOHelper.Encrypt(missing, source)).Message);
            Assert.Throws<InvalidOperationException>(() => IOHelper.Decrypt(missing, source));
            IOHelper.DirDelete(folder);
        }

        [Fact]
        public void DirInsertCopiesATreeAndDirDeleteRemovesIt()
        {
            string folder = NewFolder();
            string source = Path.Combine(folder, "Temlete");
            Directory.CreateDirectory(Path.Combine(source, "Sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "a");
            File.WriteAllText(Path.Combine(source, "Sub", "b.txt"), "b");

            string copy = Path.Combine(folder, "Copy");
            IOHelper.DirInsert(source, copy);
            Assert.Equal("a", File.ReadAllText(Path.Combine(copy, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(copy, "Sub", "b.txt")));

            // Marking a copied file read-only checks that DirDelete still removes the whole tree.
            File.SetAttributes(Path.Combine(copy, "Sub", "b.txt"), FileAttributes.ReadOnly);
            IOHelper.DirDelete(copy);
            Assert.False(Directory.Exists(copy));
            // Deleting the copy must leave the source tree untouched.
            Assert.True(File.Exists(Path.Combine(source, "Sub", "b.txt")));
            IOHelper.DirDelete(folder);
            Assert.False(Directory.Exists(folder));
        }
    }
}
