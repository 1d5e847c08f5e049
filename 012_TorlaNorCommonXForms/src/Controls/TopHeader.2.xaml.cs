using System.Windows.Input;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Controls
{
    public partial class TopHeader
    {
        /// <summary>
        /// No default value is given, so every bool flag here starts false and its part stays
        /// hidden until set to true.
        /// </summary>
        public static readonly BindableProperty IsMainMenuVisibleProperty = BindableProperty.Create(
            nameof(IsMainMenuVisible),
            typeof(bool),
            typeof(TopHeader));

        public static readonly BindableProperty IsBackVisibleProperty = BindableProperty.Create(
            nameof(IsBackVisible),
            typeof(bool),
            typeof(TopHeader));

        public static readonly BindableProperty IsLogoVisibleProperty = BindableProperty.Create(
            nameof(IsLogoVisible),
            typeof(bool),
            typeof(TopHeader));

        public static readonly BindableProperty IsTitleEditableVisibleProperty = BindableProperty.Create(
            nameof(IsTitleEditableVisible),
            typeof(bool),
            typeof(TopHeader));

        public static readonly BindableProperty IsCloseVisibleProperty = BindableProperty.Create(
            nameof(IsCloseVisible),
            typeof(bool),
            typeof(TopHeader));

        public static readonly BindableProperty IsSubTitleVisibleProperty = BindableProperty.Create(
            nameof(IsSubTitleVisible),
            typeof(bool),
            typeof(TopHeader));

        public static readonly BindableProperty IsInfoVisibleProperty = BindableProperty.Create(
            nameof(IsInfoVisible),
            typeof(bool),
            typeof(TopHeader));

        public static readonly BindableProperty SubTitleProperty = BindableProperty.Create(
            nameof(SubTitle),
            typeof(string),
            typeof(TopHeader));

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(TopHeader));

        public static readonly BindableProperty IsTitleEditableProperty = BindableProperty.Create(
            nameof(IsTitleEditable),
            typeof(bool),
            typeof(TopHeader));

        public static readonly BindableProperty LogoImageSourceProperty = BindableProperty.Create(
            nameof(LogoImageSource),
            typeof(string),
            typeof(TopHeader));

        /// <summary>
        /// Commands default to null, so a button has no command to run until one is bound.
        /// </summary>
        public static readonly BindableProperty CloseCommandProperty = BindableProperty.Create(
            nameof(CloseCommand),
            typeof(ICommand),
            typeof(TopHeader));

        public static readonly BindableProperty OpenMenuCommandProperty = BindableProperty.Create(
            nameof(OpenMenuCommand),
            typeof(ICommand),
            typeof(TopHeader));

        public static readonly BindableProperty InfoCommandProperty = BindableProperty.Create(
            nameof(InfoCommand),
            typeof(ICommand),
            typeof(TopHeader));

        public static readonly BindableProperty GoBackCommandProperty = BindableProperty.Create(
            nameof(GoBackCommand),
            typeof(ICommand),
            typeof(TopHeader));

        /// <summary>
        /// GetDefaultHeaderStyle runs once during static initialisation, and that single Style
        /// instance is the default for every header.
        /// </summary>
        public static readonly BindableProperty TitleStyleProperty = BindableProperty.Create(
            nameof(TitleStyle),
            typeof(Style),
            typeof(TopHeader),
            GetDefaultHeaderStyle());

        /// <summary>
        /// With no default given, this starts as MenuType.Main, the enum's zero value.
        /// </summary>
        public static readonly BindableProperty MenuTypeProperty = BindableProperty.Create(
            nameof(MenuType),
            typeof(MenuType),
            typeof(TopHeader));

        /// <summary>
        /// GetDefaultFrontColor is evaluated once during static initialisation, not per header
        /// instance.
        /// </summary>
        public static readonly BindableProperty ControlColorProperty = BindableProperty.Create(
            nameof(ControlColor),
            typeof(Color),
            typeof(TopHeader),
            GetDefaultFrontColor());
    }
}
