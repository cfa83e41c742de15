/*
 * Reads the configuration files beside the test program through Reversing.Config. It checks string
 * lookups by dotted path and typed binding into ints, enums, nested classes and NameValueConfig
 * arrays. The nested types give the shape that the Site section binds to.
 */
using System;
using System.Linq;
using Origin.Config;
using Xunit;

namespace Origin.Tests
{
    public class ConfigTests
    {
        public enum SiteLevel { Guest, Member }

        public class Owner
        {
            public string Mail { get; set; }
        }

        public class Site
        {
            public string Name { get; set; }
            public int Port { get; set; }
            public Owner Owner { get; set; }
            public SiteLevel Level { get; set; }
            public NameValueConfig[] Hosts { get; set; }
        }

        [Fact]
        public void ReadsTheConfigFilesBesideTheProgram()
        {
            IConfigProvider config = Reversing.Config;
            Assert.Equal("8080", config.GetValue("Site.Port"));
            // The root name Origin may be written at the front of a path or left out; both forms
            // reach the same section.
            Assert.Equal("admin@localhost", config.GetValue("Origin.Site.Owner.Mail"));
            Assert.Equal("Origin", config.GetSection("Site").Element("Name").Value);
            Assert.True(config.Contains("Data.DbConfig"));

            Assert.Equal(8080, config.GetConfig<int>("Site.Port"));
            Assert.Equal(SiteLevel.Member, config.GetConfig<SiteLevel>("Site.Level"));
            Site site = config.GetConfig<Site>("Site");
            Assert.Equal("Origin", site.Name);
            Assert.Equal("admin@localhost", site.Owner.Mail);
            Assert.Equal(new[] { "a", "b" }, site.Hosts.Select(key => key.Name));
            Assert.Equal(new[] { "127.0.0.1", "localhost" }, config.GetConfig<NameValueConfig[]>("Site.Hosts").Select(key => key.Value));

            Assert.Equal("Seal", config.GetValue("OriginSite.Name"));   // 仅以根名开头，不是根
            Assert.Equal("Seal", config.GetConfig<string>("OriginSite.Name"));

            Assert.False(config.Contains("Site.Missing"));
            // Missing paths give false or null rather than throwing, for values, sections and
            // typed bindings alike.
            Assert.Null(config.GetValue("Site.Missing"));
            Assert.Null(config.GetSection("Missing.Site"));
            Assert.Null(config.GetConfig<Site>("Missing"));
        }
    }
}
