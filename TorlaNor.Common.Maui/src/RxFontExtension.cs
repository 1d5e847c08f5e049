namespace TorlaNor.Common.Maui;

/// <summary>
/// The font family of the Rx theme in the given weight, as MauiProgram registers the Roboto fonts:
/// "Bold" gives "roboto.bold", any other weight "Roboto-Regular".
/// </summary>
[AcceptEmptyServiceProvider]
public class RxFontExtension : IMarkupExtension<string>
{
    public string WeightName { get; set; } = "Regular";

    public string ProvideValue(IServiceProvider serviceProvider) =>
        WeightName == "Bold" ? "roboto.bold" : "Roboto-Regular";

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
