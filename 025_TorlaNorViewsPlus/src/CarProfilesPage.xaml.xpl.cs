using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using TorlaNor.Common;
using TorlaNor.Common.XForms.Dialogues;
using TorlaNor.Common.XForms.Gui;
using TorlaNor.Factories.Abstractions;
using TorlaNor.Managers.Abstractions;
using TorlaNor.Models;
using TorlaNor.ViewModels.Plus;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
    public partial class CarProfilesPage  : BaseContentPage
    {

    }
}
