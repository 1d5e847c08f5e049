/*
 * Polls the tuning device's warm-up countdown once a second and raises OnWarmUpTimerValueUpdated
 * with the value, or null when it could not be read in time. In demo mode the demo chip module
 * manager is queried instead. Start and Stop control the polling and set IsCounting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.Abstractions.Session;
using TorlaNor.Common.XForms.Timers;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Abstractions.ModuleManagement;
using Timer = TorlaNor.Common.XForms.Timers.Timer;

namespace TorlaNor.Common.XForms.Services
{
    public class WarmupTimerService : IWarmupTimerService
    {
        private readonly Timer _warmupTimer;
       
        public event EventHandler<WarmupTimerValueEventArgs> OnWarmUpTimerValueUpdated;

        public bool IsCounting  {get; private set;}

        public WarmupTimerService(
            IUserSession userSession,
            IChipModuleManager chipModuleManager,
            IDemoChipModuleManager demoChipModuleManager)
        {
            _warmupTimer = new Timer(
                TimeSpan.FromSeconds(1),
                async () =>
                {
                    try
                    {
                        // Pausing first keeps later ticks from starting another read while this
                        // one is still awaiting the device; finally resumes the ticks even after
                        // an error.
                        _warmupTimer.Pause();

                        var chipModuleManagerService = userSession.IsInDemoMode ? demoChipModuleManager : chipModuleManager;
                        int? countdown = await GetWarmupTimerValueInsideOneSecondAsync(chipModuleManagerService);
                        OnWarmUpTimerValueUpdated?.Invoke(this, new WarmupTimerValueEventArgs(countdown));
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    finally
                    {
                        _warmupTimer.UnPause();
                    }
                });
        }

        private async Task<int?> GetWarmupTimerValueInsideOneSecondAsync(IChipModuleManager chipModuleManager)
        {
            try
            {
                using (var cancellationTokenSource = new CancellationTokenSource())
                {
                    // 950 ms keeps each read just under the one-second tick, so a slow device
                    // yields null for that second instead of overlapping the next poll.
                    cancellationTokenSource.CancelAfter(950);
                    int countdown = await chipModuleManager.TuningBluetoothDevice.GetWarmUpTimerCountdownAsync(cancellationTokenSource.Token);

                    return countdown;
                }
            }
            catch (Exception)
            {}

            return null;
        }

        /// <summary>
        /// Stopping first cancels any running tick loop, so repeated Start calls leave one loop.
        /// UnPause is needed because Stop leaves the timer paused.
        /// </summary>
        public void Start()
        {
            _warmupTimer.Stop();
            _warmupTimer.Start();
            _warmupTimer.UnPause();
            IsCounting = true;
        }

        public void Stop()
        {
            _warmupTimer.Stop();
            _warmupTimer.Pause();
            IsCounting = false;
        }
    }
}
