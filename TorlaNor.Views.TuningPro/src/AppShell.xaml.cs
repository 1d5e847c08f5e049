/*
 * Sets up the app's Shell: it applies the "default" style, builds the XAML content, registers
 * route names for detail pages and attaches the view model. After each navigation it copies the
 * current page's title into the view model's Title, and keeps that value in step whenever the
 * page's Title property later changes.
 */
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;
using TorlaNor.Views.Plus;
using TorlaNor.Views.Plus.Obd;

namespace TorlaNor.Views.TuningPro;

public partial class AppShell : Shell
{
  public AppShell(IStyleManager styleManager, AppShellViewModel appShellViewModel)
  {
    styleManager.ApplyStyle("default");
    InitializeComponent();
    // Routes are registered here so that navigation to them by name can resolve once the shell
    // exists.
    InitializeRouting();
    BindingContext = appShellViewModel;
    styleManager.StyleChanged += async (a, b) => { };
  }

  protected override void OnNavigated(ShellNavigatedEventArgs args)
  {
    base.OnNavigated(args);
    // Runs after the base call, so Shell.Current.CurrentPage already refers to the page just
    // navigated to.
    TitleBinding();
  }

  private void TitleBinding()
  {
    if (BindingContext is AppShellViewModel vm)
    {
      if (Shell.Current?.CurrentPage is not null)
      {
        // A page whose Title is null yields an empty string rather than null.
        vm.Title = Shell.Current.CurrentPage.Title ?? string.Empty;
        Shell.Current.CurrentPage.PropertyChanged += (sender, e) =>
        {
          // Only Title changes are passed on; every other property change on the page is ignored.
          if (e is { PropertyName: nameof(ContentPage.Title) })
          {
            // Reads the title from Shell.Current.CurrentPage when the event fires, not from the
            // event's sender.
            vm.Title = Shell.Current.CurrentPage.Title ?? string.Empty;
          }
        };
      }
    }
  }

  /// <summary>
  /// Maps route names from the constants classes to page types, so Shell creates the matching page
  /// when navigating to that route.
  /// </summary>
  private static void InitializeRouting()
  {
    Routing.RegisterRoute(NavigationRootRoutes.DriveSettingsRoute, typeof(DriveSettingsPage));
    Routing.RegisterRoute(NavigationRootRoutes.RxDriveSettingsRoute, typeof(RxDriveSettingsPage));
    Routing.RegisterRoute(NavigationRootRoutes.SupportRoute, typeof(SupportPage));
    Routing.RegisterRoute(NavigationRootRoutes.EnterSerialNumberRoute, typeof(EnterSerialPage));
    Routing.RegisterRoute(NavigationRootRoutes.CarProfilesSelection, typeof(CarProfilesSelectionPage));
    Routing.RegisterRoute(NavigationRootRoutes.AddFirstProductRoute, typeof(AddFirstProductPage));
    Routing.RegisterRoute(NavigationRootRoutes.ScanBarCodeRoute, typeof(ScanBarCodePage));
    Routing.RegisterRoute(NavigationRoutes.SmartCarProfileSettingsRoute, typeof(SmartCarProfileSettingsPage));
    Routing.RegisterRoute(NavigationRoutes.RxCarProfileSettingsRoute, typeof(RxCarProfileSettingsPage));
    Routing.RegisterRoute(NavigationRoutes.FineTuneRoute, typeof(FineTunePage));
    Routing.RegisterRoute(ObdPages.PresentationPage, typeof(PresentationPage));
    Routing.RegisterRoute(NavigationRoutes.ObdStepOneRoute, typeof(StepOnePage));
    Routing.RegisterRoute(NavigationRoutes.ObdFirstCheckDoneRoute, typeof(FirstCheckDonePage));
    Routing.RegisterRoute(NavigationRoutes.ObdStepTwoRoute, typeof(StepTwoPage));
    Routing.RegisterRoute(NavigationRoutes.ObdStepThreeRoute, typeof(StepThreePage));
    Routing.RegisterRoute(NavigationRoutes.ObdErrorDetectionRoute, typeof(ErrorDetectionPage));
    Routing.RegisterRoute(NavigationRoutes.ObdSupportRoute, typeof(ObdSupportPage));
  }
}
