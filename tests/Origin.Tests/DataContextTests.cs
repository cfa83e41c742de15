/*
 * Tests of the Origin.Data context against the configured database "Main". Each test rebuilds
 * Users through Open and usually fills it with Seed. The tests then check raw SQL with
 * anonymous-object or explicit parameters, attribute-driven CRUD and Query on model classes, and
 * paging by query model or by a raw Where clause. They also cover transactions that begin again
 * after a rollback or a failed commit, the packages handed to the listener, and repositories and a
 * SQL Server context built from configuration. UserQuery serves as both filter and paging model
 * through DbPage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Origin.Data;
using Origin.Validate;
using Xunit;

namespace Origin.Tests
{
    /// <summary>
    /// Seed assigns kinds by i % 3, so they cycle Guest, Member, Admin.
    /// </summary>
    public enum UserKind { Guest, Member, Admin }

    /// <summary>
    /// Get, Contains, Update and Delete locate a User row by its Primary Id in these tests; Age is
    /// nullable so a NULL column can read back as null.
    /// </summary>
    [Table("Users")]
    public class User
    {
        [Primary]
        public int Id { get; set; }
        [MaxLength(20)]
        public string Name { get; set; }
        public int? Age { get; set; }
        public UserKind Kind { get; set; }
        public DateTime Joined { get; set; }
    }

    /// <summary>
    /// The tests expect null members to add no condition. Prefix with RightLike matches Name
    /// starting with the value ("Li" finds Li and Liu). Age with GreaterOrEqual keeps rows with Age
    /// at or above it.
    /// </summary>
    public class UserQuery : DbPage
    {
        [Column("Name"), Query(QueryType.RightLike)]
        public string Prefix { get; set; }
        [Query(QueryType.GreaterOrEqual)]
        public int? Age { get; set; }
    }

    [Table("Tags")]
    public class Tag
    {
        [Primary]
        public int Id { get; set; }
        /// <summary>
        /// Title is stored in and read back from the column Tag_Name, not a column named Title.
        /// </summary>
        [Column("Tag_Name")]
        public string Title { get; set; }
    }

    /// <summary>
    /// Adds nothing to the base class; Insert, Get and Paging come from RepositoryBase&lt;User&gt;
    /// over the given context.
    /// </summary>
    public class UserRepository : RepositoryBase<User>
    {
        public UserRepository(IDbContext context) : base(context) { }
    }

    public class RecordingListener : IDbListener
    {
        /// <summary>
        /// Static and shared by every test, so the listener test clears it before counting.
        /// </summary>
        public static readonly List<DbRecordTransaction> Packages = new List<DbRecordTransaction>();

        public void Handle(IDbContext context, DbRecordTransaction package)
        {
            Packages.Add(package);
        }
    }

    public class DataContextTests
    {
        // Insert/Update bind an enum member by its name, so the model tests keep Kind as text; raw SQL stores codes.
        static IDbContext Open(string kind = "Text")
        {
            IDbContext context = new DbContextFacotry().Create("Main");
            // Dropping and recreating the table gives each test an empty Users table whatever an
            // earlier test left.
            context.ExecuteNonQuery("Drop Table If Exists Users");
            context.ExecuteNonQuery("Create Table Users (Id Integer Primary Key, Name Text, Age Integer, Kind " + kind + ", Joined DateTime)");
            return context;
        }

        static void Seed(IDbContext context)
        {
            string[] names = { "Li", "Lin", "Wang", "Liu", "Zhao" };
            for (int i = 0; i < names.Length; i++)
            {
                // Gives Ids 1 to 5 with Ages 20, 25, 30, 35, 40 and kinds Guest, Member, Admin,
                // Guest, Member; Joined moves one day later per row.
                context.Insert(new User { Id = i + 1, Name = names[i], Age = 20 + i * 5, Kind = (UserKind)(i % 3), Joined = new DateTime(2022, 11, 5, 18, 40, 0).AddDays(i) });
            }
        }

        [Fact]
        public void RunsRawSqlWithParameters()
        {
            using (IDbContext context = Open("Integer"))
            {
                // Properties of the anonymous object bind to the @-named parameters; the null Age
                // is written as NULL and one row is affected.
                Assert.Equal(1, context.ExecuteNonQuery("Insert Into Users (Id, Name, Age, Kind) Values (@Id, @Name, @Age, @Kind)", new { Id = 7, Name = "Sun", Age = (int?)null, Kind = 2 }));
                // Parameters can also be built with CreateParameter and passed as an array, here
                // setting Age 33 on row 7.
                Assert.Equal(1, context.ExecuteNonQuery("Update Users Set Age = @Age Where Id = @Id", new[] { context.CreateParameter("Age", DbType.Int32, 0, 33), context.CreateParameter("Id", DbType.Int32, 0, 7) }));
                Assert.Equal(1L, context.ExecuteScalar<long>("Select Count(*) From Users Where Name = @Name", new { Name = "Sun" }));
                User user = context.ExecuteDataRow<User>("Select * From Users Where Id = @Id", new { Id = 7 });
                // Kind was stored as the integer 2 and is read back as UserKind.Admin.
                Assert.Equal(new object[] { 7, "Sun", (int?)33, UserKind.Admin }, new object[] { user.Id, user.Name, user.Age, user.Kind });
                Assert.Single(context.ExecuteDataTable<User>("Select * From Users"));
            }
        }

        [Fact]
        public void ConvertsScalarsToTheAskedType()
        {
            using (IDbContext context = Open())
            {
                Assert.Equal(0, context.ExecuteScalar<int>("Select Count(*) From Users"));
                // Max over no matching rows yields null, which int? keeps rather than turning it
                // into 0.
                Assert.Null(context.ExecuteScalar<int?>("Select Max(Age) From Users Where Name = @Name", new { Name = "Li" }));
            }
        }

        [Fact]
        public void WritesMembersToTheirNamedColumns()
        {
            using (IDbContext context = Open())
            {
                context.ExecuteNonQuery("Drop Table If Exists Tags");
                context.ExecuteNonQuery("Create Table Tags (Id Integer Primary Key, Tag_Name Text)");
                context.Insert(new Tag { Id = 1, Title = "red" });
                // Update finds the row by the Primary Id and returns the number of rows changed.
                Assert.Equal(1, context.Update<Tag>(new Tag { Id = 1, Title = "blue" }));
                Assert.Equal("blue", context.ExecuteScalar<string>("Select Tag_Name From Tags Where Id = @Id", new { Id = 1 }));
            }
        }

        [Fact]
        public void KeepsModelsByTheirAttributes()
        {
            using (IDbContext context = Open())
            {
                Seed(context);
                User user = context.Get<User>(new { Id = 2 });
                // Id 2 is the second seeded row: Lin, Age 25, kind 1 (Member), Joined one day
                // after the first row.
                Assert.Equal(new object[] { "Lin", (int?)25, UserKind.Member, new DateTime(2022, 11, 6, 18, 40, 0) }, new object[] { user.Name, user.Age, user.Kind, user.Joined });
                Assert.True(context.Contains<User>(new { Id = 2 }));
                // The anonymous object picks the row by Id; Age null writes NULL, as the next Get
                // shows.
                Assert.Equal(1, context.Update<User>(new { Id = 2, Name = "Lina", Age = (int?)null }));
                user = context.Get<User>(new { Id = 2 });
                Assert.Equal("Lina", user.Name);
                Assert.Null(user.Age);
                Assert.Equal(1, context.Delete<User>(new { Id = 2 }));
                Assert.False(context.Contains<User>(new { Id = 2 }));
                Assert.Null(context.Get<User>(new { Id = 2 }));

                // Lin (Id 2) is deleted by now, so prefix "Li" matches Li (20) and Liu (35); Age
                // descending puts Liu first.
                Assert.Equal(new[] { "Liu", "Li" }, context.Query<User>(new UserQuery { Prefix = "Li" }, "Age", OrderType.Desc).Select(key => key.Name));
                // Age 30 or more matches Ages 30, 35 and 40, which are Ids 3, 4 and 5.
                Assert.Equal(new[] { 3, 4, 5 }, context.Query<User>(new UserQuery { Age = 30 }).Select(key => key.Id));
                // The final argument limits the result to one row.
                Assert.Single(context.Query<User>(new UserQuery(), "Id", OrderType.Asc, "*", 1));
            }
        }

        [Fact]
        public void PagesByQueryModelAndByCommand()
        {
            using (IDbContext context = Open())
            {
                Seed(context);
                // Age 21 or more drops Li and leaves Ids 2 to 5. Four records at page size 2 make
                // 2 pages, and page 2 holds Ids 4 and 5.
                IDbPage<User> page = context.Paging<User>(new UserQuery { PageSize = 2, CurrentIndex = 2, Age = 21 }, "Id");
                Assert.Equal(new[] { 4, 2, 2 }, new[] { page.TotalRecord, page.TotalPage, page.Records.Count() });
                Assert.Equal(new[] { 4, 5 }, page.Records.Select(key => key.Id));

                // @Age and @Prefix bind from the query model's members. Age 30 or more with a name
                // starting "L" leaves only Liu, as Wang and Zhao fail the prefix.
                page = context.Paging<User>(new UserQuery { PageSize = 3, CurrentIndex = 1, Age = 30, Prefix = "L" }, " Where Age >= @Age And Name Like @Prefix || '%' ", "Age", OrderType.Desc);
                Assert.Equal(new[] { 1, 1 }, new[] { page.TotalRecord, page.TotalPage });
                Assert.Equal("Liu", page.Records.Single().Name);
            }
        }

        [Fact]
        public void BeginsAgainAfterRollbackAndReportsToTheListener()
        {
            using (IDbContext context = Open())
            {
                // Open's own statements ran before this point, so after clearing, only the
                // packages from the steps below remain.
                RecordingListener.Packages.Clear();
                context.Begin();
                context.Insert(new User { Id = 1, Name = "Li" });
                context.Rollback();
                context.Begin();
                context.Insert(new User { Id = 2, Name = "Wang" });
                context.Commit();
                Assert.Equal(new[] { 2 }, context.ExecuteDataTable<User>("Select * From Users").Select(key => key.Id));

                DbRecordTransaction[] packages = RecordingListener.Packages.ToArray();
                // Three packages are expected. The rolled-back transaction reports Success false
                // with one update. The committed transaction reports one update. The
                // ExecuteDataTable call outside any transaction reports no updates and one query.
                Assert.Equal(new[] { false, true, true }, packages.Select(key => key.Success));
                Assert.Equal(new[] { true, true, false }, packages.Select(key => key.ObviousTransaction));
                Assert.Equal(new[] { 1, 1, 0 }, packages.Select(key => key.UpdateCount));
                Assert.Equal(1, packages[2].QueryCount);
            }
        }

        [Fact]
        public void BeginsAgainAfterAFailedCommit()
        {
            using (IDbContext context = Open())
            {
                context.ExecuteNonQuery("Drop Table If Exists Orders");
                // The deferred reference is checked at commit, so the insert of an order for
                // missing user 9 succeeds and only Commit throws.
                context.ExecuteNonQuery("Create Table Orders (Id Integer Primary Key, UserId Integer References Users(Id) Deferrable Initially Deferred)");
                context.ExecuteNonQuery("PRAGMA foreign_keys = ON");
                context.Begin();
                context.ExecuteNonQuery("Insert Into Orders (Id, UserId) Values (1, 9)");
                Assert.ThrowsAny<Exception>(() => context.Commit());
                // After the failed commit, a new Begin must work and commit normally.
                context.Begin();
                context.Insert(new User { Id = 9, Name = "Qian" });
                context.Commit();
                Assert.True(context.Contains<User>(new { Id = 9 }));
            }
        }

        [Fact]
        public void RepositoriesAndSqlServerComeFromTheConfig()
        {
            using (IDbContext context = Open())
            {
                // The seeded rows outlive this disposed context, so the repository context below
                // finds them in the same database.
                Seed(context);
            }
            using (IDbContext context = Repository.Create("Main"))
            {
                UserRepository users = Repository.Create<UserRepository>(context);
                users.Insert(new User { Id = 9, Name = "Qian", Age = 50 });
                Assert.Equal("Qian", users.Get(new { Id = 9 }).Name);
                // Age 40 or more matches Zhao (Id 5, 40) and Qian (Id 9, 50); page size 2, page 1
                // returns both.
                Assert.Equal(new[] { 5, 9 }, users.Paging(new UserQuery { PageSize = 2, CurrentIndex = 1, Age = 40 }, "Id").Records.Select(key => key.Id));
            }
            using (IDbContext report = new DbContextFacotry().Create("report"))
            {
                // The test checks only the configured Name, Type and CommandTimeout and runs no
                // command, so no server needs to answer.
                SqlServerContext server = Assert.IsType<SqlServerContext>(report);
                Assert.Equal(new object[] { "Report", "Slave", 30 }, new object[] { server.Name, server.Type, server.CommandTimeout });
            }
        }
    }
}
