/*
 * A .NET MAUI resource dictionary whose entries come from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace TorlaNor.Bootstrapper.Converters
{
    public partial class CommonConverterRegistry : ResourceDictionary
    {
        public CommonConverterRegistry()
        {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
