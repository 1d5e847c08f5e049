/*
 * Title view with bindable Title and Margin properties. After each size allocation it sets its own
 * right margin depending on whether the current Shell page shows toolbar items.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Common.Maui.Controls
{
    public partial class CustomTitleView : ContentView
    {
        public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            "Title",
            typeof(string),
            typeof(CustomTitleView));

        /// <summary>
        /// Declares a Margin property on this type, which hides the inherited View Margin when
        /// accessed through a CustomTitleView reference.
        /// </summary>
        public static readonly BindableProperty MarginProperty =
        BindableProperty.Create(
            "Margin",
            typeof(Thickness),
            typeof(CustomTitleView));

        public CustomTitleView()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // If there is no Shell, page or toolbar list, the lifted comparison of null with 0 is
            // false, so the page counts as having no toolbar items.
            var hasToolbaritems = Shell.Current?.CurrentPage?.ToolbarItems?.Count > 0;
            // is dependent of Shell buttons in ToolbarItems
            // so that labe is either center screen or center-right
            Margin = new Thickness(0, 0, hasToolbaritems ? 10 : 60, 0);
        }
    }
}
