using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InternetConnectionPopup : CustomPopupPage
    {
        /// <summary>
        /// The XAML binds IsBusy, ConfirmCommand and ClosePopUpCommand, so its binding source must
        /// provide them.
        /// </summary>
        public InternetConnectionPopup(ICustomPopupDialogViewModel customPopupDialogViewModel) : base(customPopupDialogViewModel)
        {
            InitializeComponent();
        }
    }
}
