using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using Mopups.Services;
using TorlaNor.Common;
using TorlaNor.Common.XForms.Dialogues;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Factories.Abstractions;
using TorlaNor.Managers.Abstractions;
using TorlaNor.Models;
using TorlaNor.ViewModels.Plus;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    public partial class CarProfilesPage  : BaseContentPage
    {

    }
}
