using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.ViewModels;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EngineCodesPage
    {
        public EngineCodesPage(EngineCodesPageViewModel engineCodesPageViewModel)
        {
            try
            {
                // Errors in the page's XAML, such as unresolved resource keys, surface here.
                InitializeComponent();
                BindingContext = engineCodesPageViewModel;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // A bare throw keeps the original stack trace for callers.
                throw;
            }
        }
    }
}
