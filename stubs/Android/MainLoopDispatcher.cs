// Stand-in for Android's main looper as MAUI's dispatcher sees it (IDispatcherProvider, IDispatcher,
// IDispatcherTimer): one main thread with a queue of work. The main thread is the one that made the
// loop, or later the one that runs it; work from other threads is queued and runs when the loop runs. While the loop runs,
// awaits on the main thread come back to it through the loop's SynchronizationContext.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Microsoft.Maui.Dispatching;

namespace Android.OS
{
    public sealed class MainLoopDispatcher : IDispatcher, IDispatcherProvider
    {
        private readonly BlockingCollection<Action> _queue = new();
        private volatile Thread _mainThread = Thread.CurrentThread;

        public bool IsDispatchRequired => Thread.CurrentThread != _mainThread;

        public IDispatcher GetForCurrentThread() => this;

        public bool Dispatch(Action action)
        {
            _queue.Add(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                Dispatch(action);
            });
            timer.Change(delay, Timeout.InfiniteTimeSpan);
            return true;
        }

        public IDispatcherTimer CreateTimer() => new LoopTimer(this);

        /// <summary>Runs queued work on the calling (main) thread until done() is true or the timeout passes.</summary>
        public bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            _mainThread = Thread.CurrentThread;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new LoopContext(this));
            try
            {
                var end = timeout == Timeout.InfiniteTimeSpan ? DateTime.MaxValue : DateTime.UtcNow + timeout;
                while (!done())
                {
                    if (DateTime.UtcNow >= end)
                    {
                        return false;
                    }
                    if (_queue.TryTake(out var action, 50))
                    {
                        action();
                    }
                }
                return true;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>Runs the loop until the token is cancelled.</summary>
        public void Run(CancellationToken token) => RunUntil(() => token.IsCancellationRequested, Timeout.InfiniteTimeSpan);

        private sealed class LoopContext(MainLoopDispatcher loop) : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => loop.Dispatch(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }

        private sealed class LoopTimer(MainLoopDispatcher loop) : IDispatcherTimer
        {
            private Timer _timer;

            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; } = true;
            public bool IsRunning => _timer != null;
            public event EventHandler Tick;

            public void Start()
            {
                Stop();
                _timer = new Timer(_ => loop.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                _timer?.Dispose();
                _timer = null;
            }

            private void OnTick()
            {
                if (!IsRunning)
                {
                    return;
                }
                if (!IsRepeating)
                {
                    Stop();
                }
                Tick?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
