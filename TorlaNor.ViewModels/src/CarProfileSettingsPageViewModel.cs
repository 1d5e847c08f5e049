/*
 * Backs the car profile settings page. On arrival it reads the profile whose id is in
 * UserSession.SelectedCarProfileId and copies its name, the tuning, xlr and rx serial numbers and
 * its avatar into bindable properties. Commands toggle name editing and save the name, remove a
 * registered product or open serial number entry for an unregistered one, and replace the avatar
 * with a picked photo. Saves and removals write through the repository and then either call
 * LoadPageDataAsync or navigate away, so the properties are re-read from stored data. Popping the
 * page clears the selected id.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using TorlaNor.Common.Maui.Navigation;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Common;
using TorlaNor.Common.Maui;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Models;

namespace TorlaNor.ViewModels
{
    public class CarProfileSettingsPageViewModel : BaseViewModel, INavigationAware
    {
        #region Bindable properties

        /// <summary>
        /// Edit state of the name field; CarProfileEditCommand flips it and attempts a save each
        /// time it becomes false.
        /// </summary>
        private bool _isCarProfileEditable;

        public bool IsCarProfileEditable
        {
            get => _isCarProfileEditable;
            set => SetProperty(ref _isCarProfileEditable, value);
        }

        private string _carProfileName;
        public string CarProfileName
        {
            get => _carProfileName;
            set => SetProperty(ref _carProfileName, value);
        }

        private ImageSource _carProfileAvatarImage;
        public ImageSource CarProfileAvatarImage
        {
            get => _carProfileAvatarImage;
            set => SetProperty(ref _carProfileAvatarImage, value);
        }

        private string _serialNumberRx;
        public string SerialNumberRx
        {
            get => _serialNumberRx;
            set => SetProperty(ref _serialNumberRx, value);
        }

        private string _serialNumberXlr;
        public string SerialNumberXlr
        {
            get => _serialNumberXlr;
            set => SetProperty(ref _serialNumberXlr, value);
        }

        private string _serialNumberTuning;
        public string SerialNumberTuning
        {
            get => _serialNumberTuning;
            set => SetProperty(ref _serialNumberTuning, value);
        }
        #endregion

        #region Commands

        public ICommand GoBackCommand { get; set; }
        public ICommand CarProfileEditCommand { get; set; }
        public ICommand UpdateProductCommand { get; set; }
        public ICommand ChangeCarProfileAvatarCommand { get; set; }
        #endregion

        #region Members

        /// <summary>
        /// The commands in the constructor fetch the profile by id from here rather than reusing
        /// SelectedCarProfile.
        /// </summary>
        protected readonly ICarProfilesRepository _carProfilesRepository;

        /// <summary>
        /// Set by LoadPageDataAsync and may be null when no profile is stored under the selected
        /// id.
        /// </summary>
        protected ICarProfile SelectedCarProfile;
        #endregion

        #region Constructor

        public CarProfileSettingsPageViewModel(ICarProfilesRepository carProfilesRepository, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            _carProfilesRepository = carProfilesRepository;

            // GoBack runs inside ExecuteAsBusy like the other commands, except
            // CarProfileEditCommand, which runs its save without it.
            GoBackCommand = new AsyncRelayCommand(async () => await ExecuteAsBusy(async () => await NavigationService.GoBackAsync()));

            CarProfileEditCommand = new AsyncRelayCommand(async () =>
            {
                // The flip happens first, so one button both enters edit mode and, on the next
                // press, commits the name.
                IsCarProfileEditable = !IsCarProfileEditable;

                if (!IsCarProfileEditable) // if entry fields are not editable - UpdateProperties
                {
                    // Without a selected id or a stored profile, the toggle still happens but
                    // nothing is saved.
                    if (UserSession.SelectedCarProfileId.HasValue)
                    {
                        var carProfile = await _carProfilesRepository.GetCarProfileByIdAsync(UserSession.SelectedCarProfileId.Value);
                        if (carProfile is null)
                        {
                            return;
                        }
                        // An empty or null name is replaced with the translated "YourCar" text,
                        // and the reload that follows shows that stored name back in the entry.
                        carProfile.ProfileName = !string.IsNullOrEmpty(CarProfileName) ? CarProfileName : TranslateManager.TranslateKey("YourCar");
                        await _carProfilesRepository.UpdateCarProfileAsync(carProfile);
                        await LoadPageDataAsync();
                    }
                }
            });

            // The parameter is a device type string from the view. A registered product of that
            // type is offered for removal; anything else falls through to the serial number route,
            // including an unknown type or a missing profile. Example: "rx" with IsRxRegistered
            // false navigates to EnterSerialNumberRoute.
            UpdateProductCommand = new AsyncRelayCommand<string>(async selectedDeviceType =>
            {
                await ExecuteAsBusy(async () =>
                {
                    // Demo mode blocks product changes before any repository access.
                    if (UserSession.IsInDemoMode)
                    {
                        await DialogService.DisplayMessage(TranslateManager.TranslateKey("Warning"),
                                TranslateManager.TranslateKey("NotSupportedInDemoMode"),
                                TranslateManager.TranslateKey("CloseButton"));
                        return;
                    }

                    try
                    {
                        if (!UserSession.SelectedCarProfileId.HasValue)
                        {
                            return;
                        }

                        var carProfile = await _carProfilesRepository.GetCarProfileByIdAsync(UserSession.SelectedCarProfileId.Value);

                        if (carProfile is object && selectedDeviceType == "tuning")
                        {
                            if (carProfile.IsTuningRegistered())
                            {
                                await ExecuteProductRemoval(carProfile, "tuning");
                                return;
                            }
                        }

                        if (carProfile is object && selectedDeviceType == "xlr")
                        {
                            if (carProfile.IsXlrRegistered())
                            {
                                await ExecuteProductRemoval(carProfile, "xlr");
                                return;
                            }
                        }

                        if (carProfile is object && selectedDeviceType == "rx")
                        {
                            if (carProfile.IsRxRegistered())
                            {
                                await ExecuteProductRemoval(carProfile, "rx");
                                return;
                            }
                        }

                        await NavigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute);
                    }
                    catch
                    {
                        // A failure in the lookup, the removal or the navigation ends here as a
                        // message, and the exception itself is discarded.
                        await DialogService.DisplayMessage(TranslateManager.TranslateKey("Warning"),
                            TranslateManager.TranslateKey("ErrorLoadingCarProfiles"),
                            TranslateManager.TranslateKey("OkMessage"));
                    }
                });
            });

            // Picks a photo from the device library and stores it as the selected profile's avatar
            // file.
            ChangeCarProfileAvatarCommand = new AsyncRelayCommand(async () =>
            {
                await ExecuteAsBusy(async () =>
                {
                    // An unsupported feature, a denied permission and any other error are all
                    // swallowed, so a failed pick leaves CarProfileAvatarImage as it was.
                    try
                    {
                        // PickPhotoAsync yields null when the user cancels, and LoadPhotoAsync
                        // handles that case itself.
                        var photo = await MediaPicker.PickPhotoAsync();
                        await LoadPhotoAsync(photo);
                    }
                    catch (FeatureNotSupportedException)
                    {
                    }
                    catch (PermissionException)
                    {
                    }
                    catch
                    {
                    }
                });
            });
        }

        /// <summary>
        /// Fills every bindable property from the selected profile. It is virtual, and it runs
        /// after each save, after a removal that keeps the profile, and on navigation to the page.
        /// </summary>
        protected virtual async Task LoadPageDataAsync()
        {
            if (!UserSession.SelectedCarProfileId.HasValue)
            {
                return;
            }

            var carProfile = await _carProfilesRepository.GetCarProfileByIdAsync(UserSession.SelectedCarProfileId.Value);
            SelectedCarProfile = carProfile;

            // With no profile found, the method returns before setting anything, so values from an
            // earlier load stay on screen.
            if (SelectedCarProfile is null)
            {
                return;
            }

            // Assign profile name
            CarProfileName = SelectedCarProfile.ProfileName;

            // Get tuning serial number
            if (SelectedCarProfile.IsTuningRegistered())
            {
                var tuningProduct = SelectedCarProfile.RegisteredTuningProduct;
                // Even when the product counts as registered, a null product object yields an
                // empty serial; the xlr and rx blocks below follow the same rule.
                SerialNumberTuning = tuningProduct is object ? tuningProduct.SerialNumber : string.Empty;
            }
            else
            {
                SerialNumberTuning = string.Empty;
            }

            // Get xlr serial number
            if (SelectedCarProfile.IsXlrRegistered())
            {
                var xlrProduct = SelectedCarProfile.RegisteredXlrProduct;
                SerialNumberXlr = xlrProduct is object ? xlrProduct.SerialNumber : string.Empty;
            }
            else
            {
                SerialNumberXlr = string.Empty;
            }

            // Get rx serial number
            if (SelectedCarProfile.IsRxRegistered())
            {
                var rxProduct = SelectedCarProfile.RegisteredRxProduct;
                SerialNumberRx = rxProduct is object ? rxProduct.SerialNumber : string.Empty;
            }
            else
            {
                SerialNumberRx = string.Empty;
            }

            // Assign car profile avatar image
            CarProfileAvatarImage = CarProfileAvatarManager.GetAvatarPath(UserSession.SelectedCarProfileId.Value);
        }

        #endregion


        #region Private members

        /// <summary>
        /// Asks for confirmation, deletes the named product type from the given profile and saves
        /// it; an unrecognised deviceType saves the profile unchanged. It then re-reads the profile
        /// by the session id. If neither tuning nor xlr is registered, it deletes the whole profile
        /// and goes to the car profiles list; otherwise it reloads the page.
        /// </summary>
        protected async Task ExecuteProductRemoval(ICarProfile carProfile, string deviceType)
        {
            var accept =
                await DialogService.DisplayConfirmationMessage(TranslateManager.TranslateKey("Delete"),
                                TranslateManager.TranslateKey("CarProfileProductDeleteConfirmation"));

            // Declining leaves both the profile and the page untouched.
            if (accept)
            {
                if (deviceType == "tuning")
                {
                    carProfile.DeleteTuning();
                }
                else if (deviceType == "xlr")
                {
                    carProfile.DeleteXlr();
                }
                else if (deviceType == "rx")
                {
                    carProfile.DeleteRx();
                }

                await _carProfilesRepository.UpdateCarProfileAsync(carProfile);

                // The registration check below runs on this freshly read profile, not on the
                // object that was just updated.
                var resultCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(UserSession.SelectedCarProfileId.Value);

                if (!resultCarProfile.IsTuningRegistered() && !resultCarProfile.IsXlrRegistered())
                {
                    await _carProfilesRepository.DeleteCarProfileByIdAsync(UserSession.SelectedCarProfileId.Value);

                    await NavigationService.NavigateToAsync(NavigationRootRoutes.CarProfilesRoute);
                    return;
                }

                // Reload page
                await LoadPageDataAsync();
            }
        }

        /// <summary>
        /// Copies the picked photo over the selected profile's avatar file and binds that path. It
        /// needs a selected id: .Value on an empty nullable throws, and the command's catch
        /// swallows that.
        /// </summary>
        private async Task LoadPhotoAsync(FileResult photo)
        {
            var currentCarProfileAvatarPath = CarProfileAvatarManager.GetAvatarFullPath(UserSession.SelectedCarProfileId.Value);

            // canceled
            if (photo is null)
            {
                // On cancel, the image is rebound from the stored avatar path, and the file on
                // disk is left as it was.
                CarProfileAvatarImage = CarProfileAvatarManager.GetAvatarPath(UserSession.SelectedCarProfileId.Value);
                return;
            }

            // Copy file
            using (var stream = await photo.OpenReadAsync())
            using (var newStream = File.Create(currentCarProfileAvatarPath))
            {
                // File.Create truncates any existing avatar file, so the old image is replaced in
                // place by the copied bytes.
                await stream.CopyToAsync(newStream);
            }

            // Assigning a string relies on ImageSource's implicit conversion from a path.
            CarProfileAvatarImage = currentCarProfileAvatarPath;
        }

        #endregion

        #region INavigationAware

        public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
        {
            // Only a back navigation clears the selection; pushing another page from here keeps
            // the id set.
            if (parameters.NavigationType == NavigationType.Pop)
            {
                UserSession.SelectedCarProfileId = null;
            }
        }

        /// <summary>
        /// This is async void, so an exception not caught here would not reach the navigation. Any load
        /// failure becomes a message instead.
        /// </summary>
        public async void OnNavigatedTo(NavigatedToEventArgs parameters)
        {
            try
            {
                await LoadPageDataAsync();
            }
            catch
            {
                await DialogService.DisplayMessage(TranslateManager.TranslateKey("Warning"),
                    TranslateManager.TranslateKey("ErrorLoadingCarProfiles"),
                    TranslateManager.TranslateKey("OkMessage"));
            }
        }
        #endregion
    }
}
