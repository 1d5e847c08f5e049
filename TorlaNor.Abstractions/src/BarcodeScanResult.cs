namespace TorlaNor.Abstractions
{
    public enum BarcodeFormat
    {
        Unknown = 0,
        QrCode,
        Ean13
    }

    /// <summary>
    /// A scanned code's text and its format.
    /// </summary>
    public class BarcodeScanResult
    {
        public BarcodeFormat BarcodeFormat { get; set; }
        public string Text { get; set; }
    }
}
