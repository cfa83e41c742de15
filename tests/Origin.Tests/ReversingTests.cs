/*
 * Drives the static Reversing registry: register an implementation under an optional name, with an
 * optional shared instance, then create, query, unregister and scan assemblies for Export
 * attributes. Names not registered in code can come from configuration. Registrations live in
 * static state, so they persist for the rest of the test run, across test classes.
 */
using System;
using Origin.Config;
using Origin.Reverse;
using Xunit;

namespace Origin.Tests
{
    public interface IClock
    {
        DateTime Now { get; }
    }

    public class UtcClock : IClock
    {
        public DateTime Now { get { return DateTime.UtcNow; } }
    }

    public class FixedClock : IClock
    {
        /// <summary>
        /// Create without arguments uses the parameterless constructor. When Create is given an
        /// object array holding a DateTime, the DateTime overload is chosen.
        /// </summary>
        public FixedClock() : this(new DateTime(2000, 1, 1)) { }
        public FixedClock(DateTime now) { Now = now; }
        public DateTime Now { get; private set; }
    }

    public interface IGreeter
    {
        string Greet(string name);
    }

    /// <summary>
    /// The Export arguments are the name polite, the service type IGreeter and true. The test below
    /// expects polite to return one shared instance.
    /// </summary>
    [Export("polite", typeof(IGreeter), true)]
    public class PoliteGreeter : IGreeter
    {
        public string Greet(string name) { return "Hello, " + name; }
    }

    public class ReversingTests
    {
        [Fact]
        public void RegistersAndCreatesByTypeNameSingletonAssemblyAndConfig()
        {
            Reversing.Register<IClock, FixedClock>();
            IClock first = Reversing.Create<IClock>();
            Assert.IsType<FixedClock>(first);
            // Registered without a name or the true flag, each Create builds a new FixedClock.
            Assert.NotSame(first, Reversing.Create<IClock>());
            Assert.Equal(new DateTime(2010, 5, 6), Reversing.Create<IClock>(new object[] { new DateTime(2010, 5, 6) }).Now);

            Reversing.Register<IClock, UtcClock>("utc", true);
            Assert.Same(Reversing.Create<IClock>("utc"), Reversing.Create<IClock>("utc"));
            Assert.Equal(new[] { true, true }, new[] { Reversing.Contains<IClock>(), Reversing.Contains<IClock>("utc") });
            Reversing.Unregister<IClock>("utc");
            Assert.False(Reversing.Contains<IClock>("utc"));
            // After Unregister, creating by that name throws InvalidOperationException rather than
            // returning null.
            Assert.Throws<InvalidOperationException>(() => Reversing.Create<IClock>("utc"));

            Reversing.Register(new[] { typeof(ReversingTests).Assembly });
            Assert.Equal("Hello, Li", Reversing.Create<IGreeter>("polite").Greet("Li"));
            Assert.Same(Reversing.Create<IGreeter>("polite"), Reversing.Create<IGreeter>("polite"));

            // No code here registers Configured, so the entry comes from the configuration files
            // that TestHost makes the library read, and it is shared.
            Assert.IsType<UtcClock>(Reversing.Create<IClock>("Configured"));
            Assert.Same(Reversing.Create<IClock>("Configured"), Reversing.Create<IClock>("Configured"));
            Assert.Same(Reversing.Config, Reversing.Create<IConfigProvider>());
        }

        [Fact]
        public void SetConfigTakesItsArgumentAndRefusesNull()
        {
            IConfigProvider config = Reversing.Config;
            Reversing.SetConfig(config);
            Assert.Same(config, Reversing.Config);
            // SetConfig(null) throws before replacing anything, so Config keeps the earlier
            // provider.
            Assert.Throws<ArgumentNullException>(() => Reversing.SetConfig(null));
            Assert.Same(config, Reversing.Config);
        }
    }
}
