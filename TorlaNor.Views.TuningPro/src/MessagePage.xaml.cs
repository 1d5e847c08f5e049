/*
 * Popup page that keeps its view model in the binding context and waits on that view model's
 * asynchronous response when asked for confirmation.
 */
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagePage : SimpleBasePopupPage, IMessagePageView
    {
        public MessagePage()
        {
            InitializeComponent();
        }

        public IMessagePageViewModel ViewModel
        {
            // Throws if the binding context holds another type.
            get => (IMessagePageViewModel)BindingContext;
            set => BindingContext = value;
        }

        public async Task<bool> WaitForUserConfirmation()
        {
            // Requires the view model to be set first.
            return await ViewModel.GetResponseAsync();
        }
    }
}
