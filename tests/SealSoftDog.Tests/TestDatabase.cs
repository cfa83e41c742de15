using System;
using System.IO;
using System.Linq;

namespace SealSoftDog.Tests
{
    /// <summary>
    /// A fresh database in a temp folder: the shipped schema (SealSoftDog.sql) copied beside a
    /// not yet existing SealSoftDog.mdb, plus the given SQL; it is made on the first connection.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        private TestDatabase(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; }

        /// <summary>Connection string as the programs write it (Jet provider, '\' in the path).</summary>
        public string ConnectionString =>
            "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Folder + "\\SealSoftDog.mdb;Jet OLEDB:Database Password='SealSoftDog'";

        public static TestDatabase Create(params string[] extraSql)
        {
            string folder = Path.Combine(Path.GetTempPath(), "SealSoftDog.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string schema = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(TestDatabase).Assembly.Location), "SealSoftDog.sql"));
            File.WriteAllText(Path.Combine(folder, "SealSoftDog.sql"), schema + string.Concat(extraSql.Select(s => "\n" + s + ";")));
            return new TestDatabase(folder);
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
