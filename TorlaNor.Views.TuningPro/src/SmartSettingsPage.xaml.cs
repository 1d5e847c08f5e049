/*
 * Loads the page's XAML layout, then makes the view model passed to the constructor the source for
 * its data bindings.
 */
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;

namespace TorlaNor.Views.TuningPro;

public partial class SmartSettingsPage : BaseContentPage
{
    public SmartSettingsPage(SmartSettingsPageViewModel smartSettingsPageViewModel)
    {
        InitializeComponent();
        BindingContext = smartSettingsPageViewModel;
    }
}
