/*
 * Provides a command used for test navigation.
 */
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Common.Constants;
namespace TorlaNor.ViewModels;
public partial class TestNavigationPageViewModel : BaseViewModel
{
    public TestNavigationPageViewModel(IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
    }
    [RelayCommand]
    private async Task NavigateTo(string page)
    {
        // The page argument is ignored. The only effect is to switch the user session into demo
        // mode.
        UserSession.IsInDemoMode = true;
    }
}
