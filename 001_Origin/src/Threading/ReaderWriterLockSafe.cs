/*
 * Thin wrapper over a ReaderWriterLockSlim created with recursion support, so a thread that
 * already holds a lock can enter it again. Each Enter call must be matched by the corresponding
 * Exit on the same thread. Exiting a lock the thread does not hold throws
 * SynchronizationLockException.
 */
using System;
using System.Threading;

namespace Origin.Threading
{
    /// <summary>
    /// 可重入的读写锁：同一线程可以再次获取已持有的锁。
    /// </summary>
    public class ReaderWriterLockSafe
    {
        private readonly ReaderWriterLockSlim locker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public void EnterReadLock()
        {
            locker.EnterReadLock();
        }

        public void ExitReadLock()
        {
            locker.ExitReadLock();
        }

        public void EnterWriteLock()
        {
            locker.EnterWriteLock();
        }

        public void ExitWriteLock()
        {
            locker.ExitWriteLock();
        }

        public void EnterUpgradeableReadLock()
        {
            locker.EnterUpgradeableReadLock();
        }

        public void ExitUpgradeableReadLock()
        {
            locker.ExitUpgradeableReadLock();
        }
    }
}
