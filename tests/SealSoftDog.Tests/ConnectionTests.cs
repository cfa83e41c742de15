/*
 * Checks that Connection refuses to work before a connection string is set. The test writes the
 * private static ConnStr field through reflection and restores its earlier value in finally. Other
 * tests that share this static field then keep their connection.
 */
using System;
using System.Reflection;
using Seal.SoftDog.AllHelper;
using Xunit;

namespace SealSoftDog.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void UnsetConnectionStringIsRefused()
        {
            FieldInfo field = typeof(Connection).GetField("ConnStr", BindingFlags.NonPublic | BindingFlags.Static);
            object before = field.GetValue(null);
            try
            {
                field.SetValue(null, "ConnString");   // 初始值：尚未设置
                // Both getters refuse the unset state. The getter's exception names ConnStr as the
                // parameter.
                Assert.Equal("ConnStr", Assert.Throws<ArgumentNullException>(() => Connection.GetConnectionString).ParamName);
                Assert.Throws<ArgumentNullException>(() => Connection.GetConnection);
                // A whitespace-only string is refused with the same exception type as the unset
                // state.
                Assert.Throws<ArgumentNullException>(() => Connection.SetConnectString(" "));
                using (TestDatabase db = TestDatabase.Create())
                {
                    Connection.SetConnectString(db.ConnectionString);
                    Assert.Equal(db.ConnectionString, Connection.GetConnectionString);
                }
            }
            finally
            {
                field.SetValue(null, before);
            }
        }
    }
}
