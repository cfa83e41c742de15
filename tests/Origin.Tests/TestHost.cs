using System;
using System.Reflection;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("Origin.Tests.TestHost", "Origin.Tests")]

namespace Origin.Tests
{
    /// <summary>
    /// The library reads Config\*.config beside the program's .config. Under the runner's -noappdomain the
    /// program's config is the runner's own, so this points it at Origin.Tests.dll.config before any test runs,
    /// as the runner's AppDomain mode does.
    /// </summary>
    public class TestHost : XunitTestFramework
    {
        public TestHost(IMessageSink sink)
            : base(sink)
        {
            string file = new Uri(typeof(TestHost).Assembly.CodeBase).LocalPath + ".config";
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", file);
            PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
            if (setup != null)
            {
                ((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain)).ConfigurationFile = file;
            }
        }
    }
}
