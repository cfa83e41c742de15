/*
 * Runs a callback on thread-pool threads after a delay of interval milliseconds, and again every
 * interval when repeat is set. The constructor only stores the settings. Start creates the
 * System.Threading.Timer and passes its state argument to each callback.
 */
using System;
using System.Threading;

namespace Origin.Time
{
    /// <summary>
    /// 异步时钟：按间隔在线程池中调用回调。
    /// </summary>
    public class AsynchroTimer
    {
        private readonly Action<object> callback;
        private readonly int interval;
        private readonly bool repeat;
        private Timer timer;

        /// <param name="callback">回调。</param>
        /// <param name="interval">间隔（毫秒）。</param>
        /// <param name="repeat">是否重复调用。</param>
        public AsynchroTimer(Action<object> callback, int interval, bool repeat)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            this.callback = callback;
            this.interval = interval;
            this.repeat = repeat;
        }

        /// <summary>
        /// 启动时钟，state 传给每次回调。
        /// </summary>
        public void Start(object state)
        {
            if (timer != null)
                timer.Dispose();
            // Calling Start again first disposes the previous timer, so only the newest one fires.
            // A repeat of false gives a period of Timeout.Infinite, so the callback runs once.
            timer = new Timer((s) => callback(s), state, interval, repeat ? interval : Timeout.Infinite);
        }
    }
}
