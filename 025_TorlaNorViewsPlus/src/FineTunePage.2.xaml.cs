using Prism.AppModel;
using Prism.Ioc;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Enums;
using TorlaNor.Common.Resources;
using TorlaNor.Common.XForms;
using TorlaNor.Common.XForms.Controls;
using TorlaNor.Common.XForms.Gui;
using TorlaNor.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class FineTunePage : BaseContentPage
  {
  }
}
