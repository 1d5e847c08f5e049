using System;
using System.Threading.Tasks;

namespace TorlaNor.Abstractions.ModuleManagement
{
    /// <summary>
    /// Polls the warm-up countdown while started and reports each value (null when unread).
    /// </summary>
    public interface IWarmupTimerService
    {
        event EventHandler<WarmupTimerValueEventArgs> OnWarmUpTimerValueUpdated;
        bool IsStarted { get; }
        Task StartAsync(bool initialInvoke = false);
        Task StopAsync();
    }

    public class WarmupTimerValueEventArgs : EventArgs
    {
        public WarmupTimerValueEventArgs(int? warmupTimerValue) => WarmupTimerValue = warmupTimerValue;

        public int? WarmupTimerValue { get; }
    }
}
