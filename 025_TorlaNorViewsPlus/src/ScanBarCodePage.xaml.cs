using System.Collections.Generic;
using System.Linq;
using TorlaNor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace TorlaNor.Views.Plus
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ScanBarCodePage : Common.XForms.Gui.BaseContentPage, Prism.Navigation.INavigatedAware
  {
    CameraResolution _cameraResolutionStorage;

    public ScanBarCodePage()
    {
      InitializeComponent();
      // This must come after InitializeComponent, because BarcodeScanner and its XAML Options
      // exist only from then on.
      BarcodeScanner.Options.CameraResolutionSelector = SelectCameraResolution;
    }

    CameraResolution SelectCameraResolution(List<CameraResolution> availableResolutions)
    {
      try
      {
        if (Device.RuntimePlatform == ("iOS"))
        {
          return availableResolutions.OrderByDescending(p => p.Height * p.Width).First();
        }
        else if (Device.RuntimePlatform == ("Android"))
        {
          CameraResolution camRes = null;
          double aspectTolerance = 0.1;
          var displayOrientationHeight = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait ? DeviceDisplay.MainDisplayInfo.Height : DeviceDisplay.MainDisplayInfo.Width;
          var displayOrientationWidth = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait ? DeviceDisplay.MainDisplayInfo.Width : DeviceDisplay.MainDisplayInfo.Height;
          double targetRatio = displayOrientationHeight / displayOrientationWidth;
          double targetHeight = displayOrientationHeight;
          var minDiff = double.MaxValue;
          // The target ratio is always the long display side over the short side, whatever the
          // orientation, and it is compared with camera Width/Height. For example, a 2340x1080
          // screen gives 2.17, so a 1920x1080 mode (1.78) falls outside the 0.1 tolerance.
          foreach (var cameraRes in availableResolutions.Where(r => System.Math.Abs((((double)r.Width) / r.Height) - targetRatio) < aspectTolerance))
          {
            // Among matching modes, the height closest to the long display side wins. On a tie,
            // the first one listed is kept.
            if (System.Math.Abs(cameraRes.Height - targetHeight) < minDiff)
            {
              minDiff = System.Math.Abs(cameraRes.Height - targetHeight);
              camRes = cameraRes;
            }
          }
          if (camRes is not null)
          {
            _cameraResolutionStorage = camRes;
            return _cameraResolutionStorage;
          }
          // If no mode is within tolerance, the previous choice is returned, which is null on the
          // first call.
          return _cameraResolutionStorage;
        }
        return null;
      }
      catch { }
      return null;
    }

    public void OnNavigatedFrom(Prism.Navigation.INavigationParameters parameters)
    {
    }

    public void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
    {
    }
  }
}
