namespace TorlaNor.TuningPro.Style
{
    public partial class RxStyle
    {
        /// <summary>
        /// Parses this type's embedded XAML at runtime to build its styles.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(RxStyle));
        }
    }
}
