/*
 * Adds to the shared serial number info page a CanHaveXlr flag, which is copied from configuration
 * in the constructor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.ViewModels.TuningPro;


#nullable disable
namespace TorlaNor.ViewModels.TuningPro
{
    public partial class SerialNumberInfoPageViewModel : ViewModels.SerialNumberInfoPageViewModel
    {
        [ObservableProperty]
        bool _canHaveXlr;
        public SerialNumberInfoPageViewModel(IConfigurationService configurationService, IServiceProvider serviceProvider) : base(serviceProvider)
        {
            // Read once at construction; as a singleton this model does not pick up later
            // configuration changes.
            CanHaveXlr = configurationService.CanHaveXlr;
        }
    }
}
