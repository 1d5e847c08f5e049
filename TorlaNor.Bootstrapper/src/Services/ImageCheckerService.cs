using Microsoft.Maui.Storage;
using TorlaNor.Abstractions.System;

namespace TorlaNor.Bootstrapper.Services;

/// <summary>
/// Tells whether an image file ships with the app package; any failure counts as missing.
/// </summary>
public class ImageCheckerService : IImageCheckerService
{
    public bool ImageExist(string image)
    {
        try
        {
            return !string.IsNullOrEmpty(image) && FileSystem.Current.AppPackageFileExistsAsync(image).GetAwaiter().GetResult();
        }
        catch (Exception)
        {
            return false;
        }
    }
}
