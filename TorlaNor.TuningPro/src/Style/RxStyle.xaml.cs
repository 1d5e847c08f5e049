/*
 * Builds a MAUI resource dictionary whose entries come from its paired XAML, loaded when
 * constructed.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.TuningPro.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxStyle : ResourceDictionary
    {
        public RxStyle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the paired XAML at runtime and applies it to this dictionary.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Microsoft.Maui.Controls.Xaml.Extensions.LoadFromXaml(this, typeof(RxStyle));
        }
    }
}
