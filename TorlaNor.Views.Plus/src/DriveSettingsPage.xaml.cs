/*
 * Code-behind for a MAUI page whose constructor applies the "default" style before building the
 * XAML-defined content, and logs and rethrows any build failure.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using TorlaNor.Common.Maui.Gui;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriveSettingsPage : BaseContentPage
    {
        public DriveSettingsPage(IStyleManager styleManager)
        {
            styleManager.ApplyStyle("default");
            try
            {
                InitializeComponent();
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }
    }
}
