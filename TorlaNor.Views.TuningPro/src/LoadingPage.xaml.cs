using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;

namespace TorlaNor.Views.TuningPro;

/// <summary>
/// The shell's first page: LoadingPageViewModel picks the next route when it is navigated to.
/// </summary>
public partial class LoadingPage : BaseContentPage
{
    public LoadingPage(LoadingPageViewModel loadingPageViewModel)
    {
        InitializeComponent();
        BindingContext = loadingPageViewModel;
    }
}
