using System;
using System.IO;
using System.Linq;

namespace SealCreatePassword.Tests
{
    /// <summary>
    /// A fresh SealUseInfo.mdb: the shipped schema (SealUseInfo.sql) plus the given SQL in a temp folder;
    /// the database is made there on the first connection. The connection string is written as Login writes it.
    /// </summary>
    public sealed class ProgramDatabase : IDisposable
    {
        public ProgramDatabase(params string[] extraSql)
        {
            Folder = Path.Combine(Path.GetTempPath(), "SealCreatePassword.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            string schema = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(ProgramDatabase).Assembly.Location), "SealUseInfo.sql"));
            File.WriteAllText(Path.Combine(Folder, "SealUseInfo.sql"), schema + string.Concat(extraSql.Select(s => "\n" + s + ";")));
            ConnectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}\\SealUseInfo.mdb;Jet OLEDB:Database Password='SealUseInfo'", Folder);
        }

        public string Folder { get; }

        public string ConnectionString { get; }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
