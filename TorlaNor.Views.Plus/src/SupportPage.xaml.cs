/*
 * Code-behind for a XAML-compiled page derived from BaseContentPage; the constructor only loads
 * its markup.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : BaseContentPage
    {
        public SupportPage()
        {
            InitializeComponent();
        }
    }
}
