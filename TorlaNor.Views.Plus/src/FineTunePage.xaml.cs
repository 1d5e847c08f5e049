/*
 * Defines a MAUI content page whose layout comes from XAML compiled at build time, built on the
 * shared base page type.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FineTunePage : BaseContentPage
    {
        public FineTunePage()
        {
            // Builds the controls declared in the XAML; named elements are unset until this call
            // has run.
            InitializeComponent();
        }
    }
}
