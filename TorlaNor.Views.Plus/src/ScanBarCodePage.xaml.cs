using TorlaNor.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ScanBarCodePage : Common.Maui.Gui.BaseContentPage
  {
    // The old version chose the camera resolution here (ZXing.Mobile's CameraResolutionSelector,
    // matching the display's aspect ratio); BarcodeScanning.Native.Maui's CameraView picks its
    // own resolution, so MAUI has no such hook. Navigation reaches the view model through
    // BaseContentPage (INavigationAware) instead of Prism's INavigatedAware.
    public ScanBarCodePage(ScanBarCodePageViewModel scanBarCodePageViewModel)
    {
      InitializeComponent();
      BindingContext = scanBarCodePageViewModel;
    }
  }
}
