/*
 * Exercises ZipCompress by packing a folder into a zip, unpacking it into a new folder and reading
 * the files back. Each test works under its own temp root, which Dispose deletes. The last test
 * builds an archive by hand with ZipArchive, including a [Content_Types].xml entry, to check how
 * an entry whose name points outside the target folder is handled.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace UpdCommon.Tests
{
    public class ZipCompressTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void PackageThenUncompressRestoresTheTree()
        {
            string src = Path.Combine(root, "src");
            // Nested folders, a file with non-ASCII text and a binary file holding byte 255 check
            // that the tree, the text and the raw bytes all come back.
            Directory.CreateDirectory(Path.Combine(src, "a", "d"));
            File.WriteAllText(Path.Combine(src, "c.txt"), "根目录");
            File.WriteAllText(Path.Combine(src, "a", "b.txt"), "b");
            File.WriteAllBytes(Path.Combine(src, "a", "d", "e.bin"), new byte[] { 0, 1, 2, 255 });
            string zip = Path.Combine(root, "pkg.zip");

            Assert.True(ZipCompress.PackageFolder(src, zip, true));
            string dst = Path.Combine(root, "dst");
            Assert.True(ZipCompress.UncompressFile(dst, zip, true));

            Assert.Equal("根目录", File.ReadAllText(Path.Combine(dst, "c.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(dst, "a", "b.txt")));
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(dst, "a", "d", "e.bin")));
        }

        [Fact]
        public void NameWithPlusSignComesBackUnchanged()
        {
            string src = Path.Combine(root, "src");
            Directory.CreateDirectory(src);
            // A + in a file name must come back as + and not as a space or another character.
            File.WriteAllText(Path.Combine(src, "a+b.txt"), "plus");
            string zip = Path.Combine(root, "pkg.zip");

            Assert.True(ZipCompress.PackageFolder(src, zip, true));
            string dst = Path.Combine(root, "dst");
            Assert.True(ZipCompress.UncompressFile(dst, zip, true));
            Assert.Equal("plus", File.ReadAllText(Path.Combine(dst, "a+b.txt")));
        }

        [Fact]
        public void EntryLeavingTheFolderIsSkipped()
        {
            Directory.CreateDirectory(root);
            string zip = Path.Combine(root, "evil.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                // The archive gets a [Content_Types].xml entry declaring the txt extension, next
                // to the two text entries.
                Write(archive, "[Content_Types].xml",
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"txt\" ContentType=\"text/plain\" /></Types>");
                Write(archive, "ok.txt", "ok");
                // The name is percent-encoded and decodes to ..\evil.txt, one level above dst.
                // UncompressFile must still return true and write ok.txt, while no evil.txt
                // appears in root.
                Write(archive, "%2E%2E%5Cevil.txt", "evil");
            }
            string dst = Path.Combine(root, "dst");
            Assert.True(ZipCompress.UncompressFile(dst, zip, true));
            Assert.Equal("ok", File.ReadAllText(Path.Combine(dst, "ok.txt")));
            Assert.False(File.Exists(Path.Combine(root, "evil.txt")));
        }

        private static void Write(ZipArchive archive, string name, string text)
        {
            // UTF8Encoding(false) writes no byte order mark, so each entry holds exactly the given
            // text.
            using (StreamWriter w = new StreamWriter(archive.CreateEntry(name).Open(), new UTF8Encoding(false)))
                w.Write(text);
        }
    }
}
