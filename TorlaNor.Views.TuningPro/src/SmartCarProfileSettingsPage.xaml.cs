/*
 * Settings page that shows a car profile, its product and its device, and routes taps to view
 * model commands. All data bindings are set in code against property names, with the binding
 * context supplied by the caller. InitializeComponent must run before ApplyLayoutBindings, because
 * it creates the named controls that method uses. The Wide-prefixed controls repeat most of the
 * bindings of the unprefixed set, so both sets follow one view model.
 */
using Microsoft.Maui.Controls;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels.TuningPro;

namespace TorlaNor.Views.TuningPro
{
	
	public partial class SmartCarProfileSettingsPage : BaseContentPage
	{
		/// <summary>
		/// The view model comes in through the constructor, so the caller chooses its lifetime and
		/// may share it.
		/// </summary>
		public SmartCarProfileSettingsPage(SmartCarProfileSettingsPageViewModel smartCarProfileSettingsPageViewModel)
		{
			InitializeComponent();
			// Bindings resolve once BindingContext is assigned on the next line, so the view
			// model's values appear right away.
			ApplyLayoutBindings();
			BindingContext = smartCarProfileSettingsPageViewModel;
		}

		/// <summary>
		/// Each path comes from nameof, so renaming a view model property updates these bindings or
		/// fails the build. It does not check that the named control exists in the XAML.
		/// </summary>
		private void ApplyLayoutBindings()
		{
			ProfileNameLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.CarProfileName), BindingMode.OneWay);
			ProfileNameEntry.SetBinding(VisualElement.IsVisibleProperty, nameof(SmartCarProfileSettingsPageViewModel.IsCarProfileEditable));
			// Entry.Text defaults to two-way, so edits here write back to CarProfileName and then
			// refresh ProfileNameLabel.
			ProfileNameEntry.SetBinding(Entry.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.CarProfileName));
			// The overlay and the activity indicator both follow IsBusy, so they show and hide
			// together.
			SelectEditProfileOverlay.SetBinding(VisualElement.IsVisibleProperty, nameof(SmartCarProfileSettingsPageViewModel.IsBusy));
			ChangeAvatarTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SmartCarProfileSettingsPageViewModel.ChangeCarProfileAvatarCommand), BindingMode.OneWay);
			SmartCarProfileAvatar.SetBinding(Image.SourceProperty, nameof(SmartCarProfileSettingsPageViewModel.CarProfileAvatarImage));
			SelectEditProfileTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SmartCarProfileSettingsPageViewModel.CarProfileEditCommand), BindingMode.OneWay);
			WarrantyStatusLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.SerialNumber));
			// Both serial entries write SerialNumber back two-way. Every label bound to it then
			// updates, including the warranty status labels.
			WarrantySerialEntry.SetBinding(Entry.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.SerialNumber));
			SmartCarProfileSerialNumber.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.SerialNumber));
			ProductNameLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.ProductName));
			ProductLogoImage.SetBinding(Image.SourceProperty, nameof(SmartCarProfileSettingsPageViewModel.LogoImageIdentifier));
			ChangeProductTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SmartCarProfileSettingsPageViewModel.UpdateProductCommand), BindingMode.OneWay);
			DeviceTypeLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.DeviceType));
			DeviceSerialNumberLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.SerialNumber));
			// The backup section appears only while IsComboTuningXlr is true.
			BackupDeviceSection.SetBinding(VisualElement.IsVisibleProperty, nameof(SmartCarProfileSettingsPageViewModel.IsComboTuningXlr));
			ChangeDeviceTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SmartCarProfileSettingsPageViewModel.ChangeDeviceCommand), BindingMode.OneWay);
			// The main and backup device taps run the same ChangeDeviceCommand, so that command
			// cannot tell which device was tapped.
			ChangeBackupDeviceTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SmartCarProfileSettingsPageViewModel.ChangeDeviceCommand), BindingMode.OneWay);
			ActivityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(SmartCarProfileSettingsPageViewModel.IsBusy));

			// These Wide controls have no bindings for the profile name, the overlay, the backup
			// section or the busy indicator.
			WideChangeAvatarTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SmartCarProfileSettingsPageViewModel.ChangeCarProfileAvatarCommand), BindingMode.OneWay);
			WideProfileAvatar.SetBinding(Image.SourceProperty, nameof(SmartCarProfileSettingsPageViewModel.CarProfileAvatarImage));
			WideEditProfileTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SmartCarProfileSettingsPageViewModel.CarProfileEditCommand), BindingMode.OneWay);
			WideWarrantyStatusLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.SerialNumber));
			WideWarrantySerialEntry.SetBinding(Entry.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.SerialNumber));
			WideSerialNumberLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.SerialNumber));
			WideProductNameLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.ProductName));
			WideProductLogoImage.SetBinding(Image.SourceProperty, nameof(SmartCarProfileSettingsPageViewModel.LogoImageIdentifier));
			WideChangeProductTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SmartCarProfileSettingsPageViewModel.UpdateProductCommand), BindingMode.OneWay);
			WideDeviceTypeLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.DeviceType));
			WideDeviceSerialNumberLabel.SetBinding(Label.TextProperty, nameof(SmartCarProfileSettingsPageViewModel.SerialNumber));
		}
	}
	
}
