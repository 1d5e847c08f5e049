/*
 * Turns the scanner's detection event into a BarcodeScanResult built from the first detected
 * barcode. Its format maps to QrCode, Ean13 or Unknown, and its raw text is copied; any other
 * input yields EventArgs.Empty.
 */
using System;
using System.Globalization;
using BarcodeScanning;
using TorlaNor.Abstractions;


namespace TorlaNor.Common.Maui.Converters;

public class BarcodeDetectionEventArgsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // An empty or null BarcodeResults list makes the [0] index throw, and the catch below then
        // falls through to EventArgs.Empty, so callers must check which type they received.
        try
        {
            if (value is not OnDetectionFinishedEventArg onDetectionFinishedEventArg)
            {
                return EventArgs.Empty;
            }

            BarcodeFormat barcodeFormat = TorlaNor.Abstractions.BarcodeFormat.Unknown;
            if (onDetectionFinishedEventArg.BarcodeResults[0].BarcodeFormat == BarcodeScanning.BarcodeFormats.QRCode)
            {
                barcodeFormat = TorlaNor.Abstractions.BarcodeFormat.QrCode;
            }
            else if (onDetectionFinishedEventArg.BarcodeResults[0].BarcodeFormat == BarcodeScanning.BarcodeFormats.Ean13)
            {
                barcodeFormat = TorlaNor.Abstractions.BarcodeFormat.Ean13;
            }
            string text = onDetectionFinishedEventArg.BarcodeResults[0].RawValue;
            return new BarcodeScanResult(){BarcodeFormat = barcodeFormat, Text = text}
            ;
        }
        catch (Exception e)
        {
        }
        return EventArgs.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
