using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Data.Abstractions.BackendClientV2.Models;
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

        /// <summary>
        /// Ticking a code's box adds the code to the ignore list, clearing a ticked box takes it off.
        /// A box the list itself sets (an ignored code shows ticked) runs neither.
        /// </summary>
        private void OnIgnoredCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender is not CheckBox { BindingContext: ObdError obdError } || BindingContext is not EngineCodesPageViewModel viewModel
                || viewModel.IgnoredErrorCodes.Any(x => x.Id == obdError.Id) == e.Value)
                return;
            (e.Value ? viewModel.AddToIgnoreListCommand : viewModel.RemoveFromIgnoreListCommand).Execute(obdError);
        }
    }
}
