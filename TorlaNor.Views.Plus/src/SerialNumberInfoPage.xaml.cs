/*
 * Popup page for the Mopups library whose whole layout comes from its compiled XAML markup.
 */
using TorlaNor.Common.Maui.Gui;
using Mopups.Pages;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerialNumberInfoPage : PopupPage
    {
        #region Constructors

        public SerialNumberInfoPage()
        {
            // Without this call the popup shows none of its XAML content.
            InitializeComponent();
        }

        #endregion
    }
}
