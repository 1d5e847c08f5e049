namespace TorlaNor.Views.TuningPro
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using TorlaNor.Common.XForms.Gui;
    using TorlaNor.Data.Abstractions.Data;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfilesPage : BaseContentPage
    {
        public CarProfilesPage()
        {
            this.InitializeComponent();

            this.Resources["CarProfileTemplate"] = CreateCarProfileTemplate();

            // Only desktop enlarges these; other idioms keep their XAML sizes. The picture button
            // and all three activity-indicator layouts get the same 183, so change them together.
            if (Device.Idiom == TargetIdiom.Desktop)
            {
                this.carProfileImageImageButton.WidthRequest = 183;
                this.carProfileImageImageButton.HeightRequest = 183;

                this.deleteActivityIndicatorStackLayout.WidthRequest = 183;
                this.deleteActivityIndicatorStackLayout.HeightRequest = 183;

                this.selectImageActivityIndicatorStackLayout.WidthRequest = 183;
                this.selectImageActivityIndicatorStackLayout.HeightRequest = 183;

                this.screenshotActivityIndicatorStackLayout.WidthRequest = 183;
                this.screenshotActivityIndicatorStackLayout.HeightRequest = 183;
            }
        }

        private static DataTemplate CreateCarProfileTemplate()
        {
            // The factory runs once per displayed item, so each row gets its own views.
            return new DataTemplate(() =>
            {
                var image = new Image();
                // Paths come from nameof, so renaming an ICarProfile member updates these bindings
                // too.
                image.SetBinding(Image.SourceProperty, nameof(ICarProfile.Image));

                var profileNameLabel = new Label();
                profileNameLabel.SetBinding(Label.TextProperty, nameof(ICarProfile.ProfileName));

                var tagLabel = new Label();
                tagLabel.SetBinding(Label.TextProperty, nameof(ICarProfile.Tag));

                var idLabel = new Label();
                idLabel.SetBinding(Label.TextProperty, nameof(ICarProfile.Id));

                return new StackLayout
                {
                    Children =
                    {
                        image,
                        profileNameLabel,
                        tagLabel,
                        idLabel,
                    },
                };
            });
        }
    }
}
