/*
 * Popup page that hands its dialog view model to the CustomPopupPage base, then builds its
 * compiled XAML layout.
 */
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;
using Xamarin.CommunityToolkit.Extensions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectionReadyPage : CustomPopupPage {
        public ConnectionReadyPage(ICustomPopupDialogViewModel customPopupDialogViewModel) : base(customPopupDialogViewModel) {
            // Runs after the base constructor has already received the view model.
            InitializeComponent();
        }
    }
}
