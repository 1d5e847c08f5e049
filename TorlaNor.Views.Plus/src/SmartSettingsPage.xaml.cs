/*
 * Code-behind for a compiled XAML page deriving from BaseContentPage; its constructor only loads
 * the markup.
 */
using System;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmartSettingsPage : BaseContentPage
    {
        public SmartSettingsPage()
        {
            // Any exception while loading the markup is caught and discarded, so construction
            // still completes.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Ignore
            }
        }
    }
}
