/*
 * Runs registered tasks periodically on a single background thread that polls every 100
 * milliseconds. Add keeps at most one task per Id, and Start creates the polling thread once. Run
 * picks the due tasks under the list lock, then calls their handlers one after another outside the
 * lock. The shared timers list also serves as the lock object for all three methods.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// 定时任务参数
    /// </summary>
    public class TimerArgument
    {
        /// <summary>
        /// 任务标识，相同标识的任务只保留最后添加的
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 间隔（秒）
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// 是否正在执行
        /// </summary>
        public bool IsRunning { get; set; }
        /// <summary>
        /// 执行的方法
        /// </summary>
        public EventHandler Handler { get; set; }
        /// <summary>
        /// 下次执行时间
        /// </summary>
        internal DateTime NextTime { get; set; }
    }

    /// <summary>
    /// 线程定时器：一个后台线程按各任务的间隔调用其方法
    /// </summary>
    public static class ThreadTimer
    {
        private static readonly List<TimerArgument> timers = new List<TimerArgument>();
        private static Thread thread;

        /// <summary>
        /// 添加定时任务
        /// </summary>
        /// <param name="argument">任务参数</param>
        public static void Add(TimerArgument argument)
        {
            lock (timers)
            {
                // A new TimerArgument has NextTime at DateTime.MinValue, so it runs on the next
                // poll.
                timers.RemoveAll(t => t.Id == argument.Id);
                timers.Add(argument);
            }
        }

        /// <summary>
        /// 启动定时线程（只启动一次）
        /// </summary>
        public static void Start()
        {
            lock (timers)
            {
                // Taking the same lock makes a second or concurrent Start do nothing once the
                // thread exists.
                if (thread != null)
                {
                    return;
                }
                thread = new Thread(Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private static void Run()
        {
            while (true)
            {
                List<TimerArgument> due;
                lock (timers)
                {
                    // Only the snapshot of due tasks is taken under the lock, so Add is not
                    // blocked while handlers run.
                    due = timers.FindAll(t => !t.IsRunning && t.NextTime <= DateTime.Now);
                }
                foreach (TimerArgument argument in due)
                {
                    argument.IsRunning = true;
                    // NextTime is set before the handler runs, so the interval counts from the
                    // start. With Interval 5 and a handler that takes 7 seconds, the task is due
                    // again as soon as it returns. Interval 0 makes it run on every poll.
                    argument.NextTime = DateTime.Now.AddSeconds(argument.Interval);
                    try
                    {
                        // Exceptions, including the one from a null Handler, are caught so the
                        // loop keeps running.
                        argument.Handler(argument, EventArgs.Empty);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        argument.IsRunning = false;
                    }
                }
                Thread.Sleep(100);
            }
        }
    }
}
