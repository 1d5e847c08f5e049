/*
 * Exposes the resource identifiers from the Android resource designer under this library's
 * namespace, through an empty subclass.
 */
namespace TorlaNor.Common.Maui;

public class Resource : _Microsoft.Android.Resource.Designer.Resource
{
}
