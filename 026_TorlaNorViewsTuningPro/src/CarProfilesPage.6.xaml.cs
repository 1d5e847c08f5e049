namespace TorlaNor.Views.TuningPro
{
    using TorlaNor.Common.Extensions;
    using TorlaNor.Common.XForms.Gui;
    using TorlaNor.Data.Abstractions.Data;
    using TorlaNor.TuningPro;
    using TorlaNor.ViewModels.TuningPro;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfilesPage : BaseContentPage
    {
        public CarProfilesPage()
        {
            // Builds the controls declared in this page's XAML; named elements stay null until it
            // runs.
            this.InitializeComponent();
        }
    }
}
