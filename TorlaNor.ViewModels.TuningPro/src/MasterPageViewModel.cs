/*
 * Adjusts the shared main menu for the tuning app. The support item is enabled only when a car
 * profile exists, the OBD error item is removed, and the settings item is rewired to navigate to
 * "SettingsPage". Items are looked up by Tag, and any tag that is missing is simply skipped.
 */
using TorlaNor.Abstractions.Session;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TorlaNor.ViewModels.TuningPro
{
    public class MasterPageViewModel : ViewModels.MasterPageViewModel
    {
        public MasterPageViewModel(ICarProfilesRepository carProfilesRepository, IServiceProvider serviceProvider)
            : base(carProfilesRepository, serviceProvider)
        {
        }

        public override async Task<ObservableCollection<MasterPageMenuItem>> ConstructMainMenuAsync()
        {
            var baseMenuItems = await base.ConstructMainMenuAsync();

            var supportMenu = baseMenuItems.FirstOrDefault(x => x.Tag == "supportmenu");
            if (supportMenu != null)
            {
                // This is evaluated every time the menu is built, so the enabled state matches the
                // repository at that moment.
                supportMenu.IsMenuItemEnabled = await CarProfilesRepository.HasCarProfileAsync();
            }

            var errorMenu = baseMenuItems.FirstOrDefault(x => x.Tag == "obdErrors");
            if (errorMenu != null)
            {
                baseMenuItems.Remove(errorMenu);
            }

            var settingsMenu = baseMenuItems.FirstOrDefault(x => x.Tag == "settingsmenu");
            if (settingsMenu != null)
            {
                // Replaces any click action the base menu assigned to this item.
                settingsMenu.OnMenuItemClickedAction = async () =>
                {
                    await NavigateTo("SettingsPage");
                };
            }

            return baseMenuItems;
        }
    }
}
