using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EngineCodesPage
    {
        public EngineCodesPage()
        {
            try
            {
                // Errors in the page's XAML, such as unresolved resource keys, surface here.
                InitializeComponent();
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
