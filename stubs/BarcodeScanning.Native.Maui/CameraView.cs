// Stand-in for BarcodeScanning.Native.Maui, the camera barcode scanner. This machine has no camera:
// the view holds its settings and never detects a barcode, so OnDetectionFinished is not raised.
namespace BarcodeScanning
{
    /// <summary>
    /// Only two formats here; the library's enum names many more.
    /// </summary>
    [Flags]
    public enum BarcodeFormats
    {
        None = 0,
        Ean13 = 1,
        QRCode = 2
    }

    public class BarcodeResult
    {
        public BarcodeFormats BarcodeFormat { get; init; }

        public string RawValue { get; init; }
    }

    public class OnDetectionFinishedEventArg : EventArgs
    {
        public BarcodeResult[] BarcodeResults { get; init; } = [];
    }

    public class CameraView : View
    {
        public static readonly BindableProperty CameraEnabledProperty =
            BindableProperty.Create(nameof(CameraEnabled), typeof(bool), typeof(CameraView), false);

        public static readonly BindableProperty PauseScanningProperty =
            BindableProperty.Create(nameof(PauseScanning), typeof(bool), typeof(CameraView), false);

        public static readonly BindableProperty BarcodeSymbologiesProperty =
            BindableProperty.Create(nameof(BarcodeSymbologies), typeof(BarcodeFormats), typeof(CameraView), BarcodeFormats.Ean13 | BarcodeFormats.QRCode);

#pragma warning disable CS0067 // no camera: never raised
        public event EventHandler<OnDetectionFinishedEventArg> OnDetectionFinished;
#pragma warning restore CS0067

        public bool CameraEnabled
        {
            get => (bool)GetValue(CameraEnabledProperty);
            set => SetValue(CameraEnabledProperty, value);
        }

        public bool PauseScanning
        {
            get => (bool)GetValue(PauseScanningProperty);
            set => SetValue(PauseScanningProperty, value);
        }

        public BarcodeFormats BarcodeSymbologies
        {
            get => (BarcodeFormats)GetValue(BarcodeSymbologiesProperty);
            set => SetValue(BarcodeSymbologiesProperty, value);
        }
    }

    public static class BarcodeScanningHostingExtensions
    {
        /// <summary>No camera handler to register here.</summary>
        public static MauiAppBuilder UseBarcodeScanning(this MauiAppBuilder builder) => builder;
    }
}
