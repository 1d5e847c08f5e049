namespace TorlaNor.Views.Plus.Obd
{
    using Common.XForms.Gui;
    using Xamarin.Forms;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarningPopup : CustomPopupPage
    {
        public WarningPopup(Abstractions.Gui.ICustomPopupDialogViewModel customPopupDialogViewModel)
                                                                        : base(customPopupDialogViewModel)
        {
            // Builds the XAML layout, whose bindings expect Title, Message, IsBusy, button flags
            // and commands.
            InitializeComponent();
        }
    }
}
