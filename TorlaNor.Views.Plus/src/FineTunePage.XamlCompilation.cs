using Prism.AppModel;
using Prism.Ioc;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Enums;
using TorlaNor.Common.Resources;
using TorlaNor.Common.Maui;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class FineTunePage : BaseContentPage
  {
  }
}
