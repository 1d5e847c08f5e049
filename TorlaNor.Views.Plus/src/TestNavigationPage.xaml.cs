/*
 * MAUI page whose constructor applies the "default" style through the injected style manager, then
 * builds its compiled XAML layout.
 */
using TorlaNor.Common.Maui.Gui;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TestNavigationPage : BaseContentPage
	{
		public TestNavigationPage(IStyleManager styleManager)
		{
			styleManager.ApplyStyle("default");

			InitializeComponent();
		}
	}
}
