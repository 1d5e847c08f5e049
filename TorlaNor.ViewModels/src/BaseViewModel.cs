/*
 * Gives every view model a busy flag, a title, a demo-mode flag and the shared dialog, navigation
 * and messaging services, all taken from the service provider during construction. Work is wrapped
 * by ExecuteAsBusy, which only toggles IsBusy, or by ProcessingHandler, which can check Bluetooth,
 * shows a loading dialog and reports failures as false. In ProcessingHandler, StartProcessing and
 * StopProcessingAsync form a pair around one shared overlay timer, so the loading dialog appears
 * only when the work runs longer than the timer's interval. IsInDemoMode follows the user
 * session's DemoModeChanged event.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Common;
using TorlaNor.Common.Maui;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Messages;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Common.Maui.Timers;
using TorlaNor.Localization.TuningPro.LocalizationResources;

using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.Session;

using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Runtime.CompilerServices;

using Timer = TorlaNor.Common.Maui.Timers.Timer;

namespace TorlaNor.ViewModels
{
    public partial class BaseViewModel : ObservableObject
    {
        /// <summary>
        /// Created once in the constructor and shared by StartProcessing and StopProcessingAsync,
        /// which start and stop it.
        /// </summary>
        private Timer _popupOverlayTimer;

        [ObservableProperty]
        bool _isBusy;

        [ObservableProperty]
        string _title = string.Empty;

        public IServiceProvider ServiceProvider { get; }
        public IDialogService DialogService { get; private set; }
        public IMessenger Messenger { get; private set; }
        public INavigationService NavigationService { get; private set; }

        public IUserSession UserSession { get; private set; }

        /// <summary>
        /// Starts as false in Initialize, and after that only DemoModeChanged events change it.
        /// </summary>
        [ObservableProperty]
        bool _isInDemoMode;

        /// <summary>
        /// Initialize must run before InitializeLoadingOverlay, because the timer callback uses
        /// DialogService.
        /// </summary>
        public BaseViewModel(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
            Initialize();
            InitializeLoadingOverlay();
        }

        /// <summary>
        /// IsBusy is reset in finally, so it returns to false even when executingCode throws. The
        /// exception still reaches the caller.
        /// </summary>
        public async Task ExecuteAsBusy(Func<Task> executingCode, bool ignoreDelay = false)
        {
            try
            {
                IsBusy = true;

                // Unless ignoreDelay is set, the work starts 100 ms after IsBusy turns true.
                if (!ignoreDelay)
                {
                    await Task.Delay(100);
                }

                await executingCode();
            }
            finally
            {
                IsBusy = false;
            }
        }

        void Initialize()
        {
            // Service Locator Pattern solution if no constructor is build with generated constructor.
#pragma warning disable IDE0031 // Use null propagation
            if (DialogService == null)
            {
                DialogService = ServiceProvider.GetService<IDialogService>();
            }

            if (NavigationService == null)
            {
                NavigationService = ServiceProvider.GetService<INavigationService>();
            }

            if (Messenger == null)
            {
                Messenger = ServiceProvider.GetService<IMessenger>();
            }
#pragma warning restore IDE0031 // Use null propagation

            // The session is read here and never null-checked, so a provider without IUserSession
            // fails at the event subscription.
            IUserSession userSession = ServiceProvider.GetService<IUserSession>();

            userSession.DemoModeChanged += (sender, isInDemoMode) =>
            {
                IsInDemoMode = isInDemoMode;
            };

            IsInDemoMode = false;
            UserSession = userSession;
        }

        /// <summary>
        /// The callback stops the timer before it opens the loading dialog, so one StartProcessing
        /// call leads to one dialog request.
        /// </summary>
        void InitializeLoadingOverlay()
        {
            _popupOverlayTimer = new Timer(TimeSpan.FromMilliseconds(3500), async () =>
            {
                _popupOverlayTimer.Stop();
                await DialogService.ShowLoadingDialog(true);
            });
        }

        internal void StartProcessing()
        {
            IsBusy = true;
            _popupOverlayTimer.Start();
        }

        /// <summary>
        /// Clears IsBusy and stops the timer, so a dialog that is still pending never opens. It
        /// then closes any loading dialog that is already shown.
        /// </summary>
        internal async Task StopProcessingAsync()
        {
            IsBusy = false;
            _popupOverlayTimer.Stop();
            await DialogService.CloseLoadingDialog();
        }

        /// <summary>
        /// Returns true only when execution completes and returns true. A failed Bluetooth check, a
        /// false result or an exception all give false, and an exception never reaches the caller.
        /// </summary>
        public async Task<bool> ProcessingHandler(Func<Task<bool>> execution, string? errorMessage = null, bool ignoreErrorDialogs = false, bool enforceImmediateLoading = false, bool checkBluetooth = true, bool popupDelayEnabled = false)
        {
            // The check service is only used when checkBluetooth is true.
            var bluetoothCheckService = ServiceProvider.GetService<IBluetoothCheckService>();

            if (popupDelayEnabled)
            {
                await Task.Delay(1500);
            }

            if (checkBluetooth)
            {
                if (!await bluetoothCheckService.CheckBluetoothWithMessageAsync())
                {
                    return false;
                }
            }

            // With enforceImmediateLoading the dialog opens at once. Otherwise StartProcessing
            // sets IsBusy and the timer opens the dialog only if the work is still running after
            // 3.5 s.
            if (enforceImmediateLoading)
            {
#pragma warning disable IDE0045 // In Ternären Operator umwandeln
                IsBusy = true;      // Loading Indicator sofort anzeigen   
                await DialogService.ShowLoadingDialog();
#pragma warning restore IDE0045 // In Ternären Operator umwandeln
            }
            else
            {
#pragma warning disable IDE0045 // In Ternären Operator umwandeln
                // Zeige Loading Indicator
                StartProcessing();
#pragma warning restore IDE0045 // In Ternären Operator umwandeln
            }

            try
            {
                try
                {
                    // On a false result, the finally block still stops processing and closes the
                    // dialog.
                    if (await execution() == false)
                    {
                        return false;
                    }
                }
                catch
                {
                    // Processing is stopped before the error message is shown, so the loading
                    // dialog is not covering it.
                    await StopProcessingAsync();

                    if (errorMessage != null && ignoreErrorDialogs == false)
                    {
                        // The error dialog appears only when a message is given and
                        // ignoreErrorDialogs is false. An exception with a null errorMessage
                        // returns false with nothing shown.
                        await DialogService.DisplayMessage(AppResources.ErrorTitle, errorMessage, AppResources.TryAgainButton);
                    }

                    return false;
                }

                return true;
            }
            finally
            {
                // This runs on every path that gets past the Bluetooth check, including the
                // success case.
                await StopProcessingAsync();
            }
        }

        /// <summary>
        /// The generated command sends a DisplayMainMenuNotifyMessage with true through Messenger
        /// and completes at once.
        /// </summary>
        [RelayCommand]
        Task OpenMenu()
        {
            Messenger.Send(new DisplayMainMenuNotifyMessage(true));
            return Task.CompletedTask;
        }
    }
}
