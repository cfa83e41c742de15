/*
 * Checks that one thread can re-enter ReaderWriterLockSafe in several modes, and that Reversing
 * can create an object whose constructor itself calls Reversing.Create. The second check passes
 * only if nested creation on the same thread does not block.
 */
using System;
using Origin.Threading;
using Xunit;

namespace Origin.Tests
{
    public class LockTests
    {
        public interface IPart { }

        public class Part : IPart { }

        public class Whole
        {
            public Whole()
            {
                // 构造时再次创建，Reversing 此时持有读锁。
                Part = Reversing.Create<IPart>();
            }

            public IPart Part { get; set; }
        }

        [Fact]
        public void SameThreadTakesTheLockAgain()
        {
            // Each Enter is matched by an Exit in reverse order. The test passes only if no nested
            // entry blocks or throws on a thread that already holds a lock.
            ReaderWriterLockSafe synchro = new ReaderWriterLockSafe();
            synchro.EnterUpgradeableReadLock();
            synchro.EnterWriteLock();
            synchro.EnterWriteLock();
            synchro.EnterReadLock();
            synchro.ExitReadLock();
            synchro.ExitWriteLock();
            synchro.ExitWriteLock();
            synchro.ExitUpgradeableReadLock();

            // Whole is registered after IPart, so Whole's constructor can resolve IPart while the
            // outer Create for Whole is still running.
            Reversing.Register(typeof(IPart).FullName, typeof(IPart), typeof(Part), false);
            Reversing.Register(typeof(Whole).FullName, typeof(Whole), typeof(Whole), false);
            Assert.IsType<Part>(Reversing.Create<Whole>().Part);
        }
    }
}
