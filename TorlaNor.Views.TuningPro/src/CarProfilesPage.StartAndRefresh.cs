/*
 * Loads the car profile list when the page starts and keeps it current. OnStart awaits the base
 * start, fills the list from the bound view model, and then sets up the page GUI. A messenger
 * handler reloads the view model's list and rebinds the view each time a refresh message arrives.
 * The view model's mode flags decide whether all profiles are loaded or one profile is chosen
 * automatically.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using TorlaNor.Abstractions;
using TorlaNor.Common.Maui;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Models.CarProfileRequester;
using TorlaNor.Models.Requests;
using TorlaNor.ViewModels.TuningPro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class CarProfilesPage : BaseContentPage
    {
        public CarProfilesPage() : base(false)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Call this before the page starts; without a bound view model, OnStart skips the list
        /// refresh.
        /// </summary>
        public void SetViewModel(CarProfilesPageViewModel viewModel)
        {
            this.BindingContext = viewModel;
        }

        protected override async Task OnStart()
        {
            await base.OnStart();

            if (this.BindingContext is CarProfilesPageViewModel viewModel)
            {
                await this.RefreshPageContent(viewModel);
            }
            await this.InitializePageGui();
        }

        private async Task RefreshPageContent(CarProfilesPageViewModel viewModel)
        {
            // This runs on every OnStart and registers the page itself as the recipient.
            WeakReferenceMessenger.Default.Register<RefreshCarProfileListMessage>(this, async (sendingPage, result) =>
            {
                await viewModel.RefreshCarProfileList();
                await this.RefreshCarProfileListView(viewModel);
            });

            if (viewModel.ShowAllCarProfilesMode)
            {
                this.CarProfilesListView.ItemsSource = null;
                viewModel.GetAllCarProfiles();
                await this.RefreshCarProfileListView(viewModel);
            }
            else if (viewModel.SelectOnlyProfileMode)
            {
                await this.RefreshCarProfileListView(viewModel);

                // A null RegisteredCarProfiles makes this comparison false, so no profile is
                // selected.
                if (viewModel.RegisteredCarProfiles?.Count > 0)
                {
                    // The profile is looked up in AllCarProfiles by VIN. If no VehicleNr matches,
                    // the first registered profile is used instead.
                    var selectedCarProfile = viewModel.AllCarProfiles.Find(p => p.VehicleNr == viewModel.SrsRegisteredVin);
                    if (selectedCarProfile == null)
                    {
                        selectedCarProfile = viewModel.RegisteredCarProfiles[0];
                    }

                    viewModel.CarProfileSelectedCommand.Execute(selectedCarProfile);
                }
            }
        }
    }
}
