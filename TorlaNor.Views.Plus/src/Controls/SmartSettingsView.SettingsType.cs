using TorlaNor.Common.Types;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
	public partial class SmartSettingsView : BaseOverlayView
	{
		/// <summary>
		/// Bindings bypass this setter, so put no logic here.
		/// </summary>
		public SettingsType SettingsType { get => (SettingsType)GetValue(SettingsTypeProperty); set => SetValue(SettingsTypeProperty, value); }

		/// <summary>
		/// Name string must match the CLR property; OneWay pushes source changes in only.
		/// </summary>
		public static readonly BindableProperty SettingsTypeProperty = BindableProperty.Create("SettingsType", typeof(SettingsType), typeof(SmartSettingsView), defaultBindingMode: BindingMode.OneWay);
	}
}
