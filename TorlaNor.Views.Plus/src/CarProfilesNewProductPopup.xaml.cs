/*
 * A Mopups popup page whose layout comes entirely from its paired XAML, with no behavior of its
 * own in code.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Microsoft.Maui.Controls.Internals;

namespace TorlaNor.Views.Plus {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CarProfilesNewProductPopup : PopupPage {
        public CarProfilesNewProductPopup() {
            // Builds the content declared in the XAML, so named elements are null until this call.
            InitializeComponent();
        }
    }
}
