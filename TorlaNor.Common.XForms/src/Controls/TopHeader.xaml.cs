/*
 * Provides a header bar whose look is set through bindable properties: visibility flags, title and
 * subtitle text, a logo source, four commands, a title style and a control colour. Several getters
 * have side effects and recompute visibility flags from the value they read. Title and
 * LogoImageSource both write IsLogoVisible and IsTitleEditableVisible in opposite senses, and
 * OpenMenuCommand and GoBackCommand both write IsMainMenuVisible and IsBackVisible, so whichever
 * getter runs last decides those flags. The TitleStyle and ControlColor defaults are read once
 * from the first merged resource dictionary, when the static fields are initialised.
 */
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace TorlaNor.Common.Maui.Controls
{
    /// <summary>
    /// Top header bar
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopHeader : ContentView
    {
        /// <summary>
        /// These visibility flags are registered without a default value, so each starts false
        /// until it is set or a getter below updates it.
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

        /// <summary>
        /// SubTitle, Title and LogoImageSource start null, and their getters treat null the same as
        /// an empty string.
        /// </summary>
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
        /// The command properties start null, and their getters treat null as a signal to hide the
        /// matching button.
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
        /// GetDefaultHeaderStyle runs once during static initialisation, and its result becomes the
        /// shared default for every instance, so a resource added to the application later does not
        /// change it.
        /// </summary>
        public static readonly BindableProperty TitleStyleProperty = BindableProperty.Create(
            nameof(TitleStyle),
            typeof(Style),
            typeof(TopHeader),
            GetDefaultHeaderStyle());

        /// <summary>
        /// No default is given, so MenuType starts at the default value of its type.
        /// </summary>
        public static readonly BindableProperty MenuTypeProperty = BindableProperty.Create(
            nameof(MenuType),
            typeof(MenuType),
            typeof(TopHeader));

        /// <summary>
        /// Like TitleStyle, this default is computed once per type. It may be null when no matching
        /// resource is found.
        /// </summary>
        public static readonly BindableProperty ControlColorProperty = BindableProperty.Create(
            nameof(ControlColor),
            typeof(Color),
            typeof(TopHeader),
            GetDefaultFrontColor());

        #region Attributes

        /// <summary>
        /// Title style
        /// </summary>
        public Style TitleStyle 
        {
            get => (Style)GetValue(TitleStyleProperty);
            set => SetValue(TitleStyleProperty, value);
        }

        /// <summary>
        /// Control color
        /// </summary>
        public Color ControlColor
        {
            get => (Color)GetValue(ControlColorProperty);
            set => SetValue(ControlColorProperty, value);
        }

        /// <summary>
        /// Flag for Menu
        /// </summary>
        public bool IsMainMenuVisible {
            get => (bool)GetValue(IsMainMenuVisibleProperty);
            set => SetValue(IsMainMenuVisibleProperty, value);
        }

        /// <summary>
        /// Flag for Back button
        /// </summary>
        public bool IsBackVisible {
            get => (bool)GetValue(IsBackVisibleProperty);
            set => SetValue(IsBackVisibleProperty, value);
        }

        /// <summary>
        /// Flag for Logo image
        /// </summary>
        public bool IsLogoVisible {
            get => (bool)GetValue(IsLogoVisibleProperty);
            set => SetValue(IsLogoVisibleProperty, value);
        }

        /// <summary>
        /// Flag for Edit button
        /// </summary>
        public bool IsTitleEditableVisible {
            get => (bool)GetValue(IsTitleEditableVisibleProperty);
            set => SetValue(IsTitleEditableVisibleProperty, value);
        }

        /// <summary>
        /// Flag for Close button
        /// </summary>
        public bool IsCloseVisible {
            get => (bool)GetValue(IsCloseVisibleProperty);
            set => SetValue(IsCloseVisibleProperty, value);
        }

        /// <summary>
        /// Flag for Subtitle
        /// </summary>
        public bool IsSubTitleVisible {
            get => (bool)GetValue(IsSubTitleVisibleProperty);
            set => SetValue(IsSubTitleVisibleProperty, value);
        }

        /// <summary>
        /// Flag for INFO button
        /// </summary>
        public bool IsInfoVisible {
            get => (bool)GetValue(IsInfoVisibleProperty);
            set => SetValue(IsInfoVisibleProperty, value);
        }
        
        /// <summary>
        /// SubTitle Property
        /// </summary>
        public string SubTitle {
            get 
            {
                // Reading SubTitle also shows or hides the subtitle. For example, "" or null sets
                // IsSubTitleVisible to false and "Details" sets it to true. The flag changes only
                // when this getter runs, not when the value is set.
                var val = (string)GetValue(SubTitleProperty);
                IsSubTitleVisible = !string.IsNullOrEmpty(val);
                return val; 
            }
            set => SetValue(SubTitleProperty, value);
        }

        /// <summary>
        /// Title Property
        /// </summary>
        public string Title {
            get
            {
                // A non-empty title hides the logo and shows the edit control, and an empty or
                // null one does the reverse. For example, Title "Home" gives IsLogoVisible false
                // and IsTitleEditableVisible true.
                var val = (string)GetValue(TitleProperty);
                IsLogoVisible = string.IsNullOrEmpty(val);
                IsTitleEditableVisible = !string.IsNullOrEmpty(val);
                return val;
            }
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Flag for Editable Title
        /// </summary>
        public bool IsTitleEditable
        {
            get => (bool)GetValue(IsTitleEditableProperty);
            set => SetValue(IsTitleEditableProperty, value);
        }

        /// <summary>
        /// Logo image Property
        /// </summary>
        public string LogoImageSource {
            get
            {
                // This works like Title's getter with the opposite sense: a non-empty source shows
                // the logo and hides the edit control. Because both getters write the same two
                // flags, reading Title after LogoImageSource overrides what this getter set.
                var val = (string)GetValue(LogoImageSourceProperty);
                IsLogoVisible = !string.IsNullOrEmpty(val);
                IsTitleEditableVisible = string.IsNullOrEmpty(val);
                return val;
            }
            set => SetValue(LogoImageSourceProperty, value);
        }

        /// <summary>
        /// MenuType Property
        /// </summary>
        public MenuType MenuType {
            get => (MenuType)GetValue(MenuTypeProperty);
            set => SetValue(MenuTypeProperty, value);
        }

        /// <summary>
        /// Close command property
        /// </summary>
        public ICommand CloseCommand {
            get
            {
                // A non-null close command shows the close button, and the info button is hidden
                // in every case. Reading CloseCommand after InfoCommand therefore leaves
                // IsInfoVisible false even when an info command is set.
                var val = (ICommand)GetValue(CloseCommandProperty);
                IsCloseVisible = !(val is null);
                IsInfoVisible = false;
                return val;
            }
            set => SetValue(CloseCommandProperty, value);
        }
        /// <summary>
        /// Open menu command property
        /// </summary>
        public ICommand OpenMenuCommand {
            get
            {
                // A non-null menu command shows the menu button, and the back button is hidden in
                // every case.
                var val = (ICommand)GetValue(OpenMenuCommandProperty);
                IsMainMenuVisible = !(val is null);
                IsBackVisible = false;
                return val;
            }
            set => SetValue(OpenMenuCommandProperty, value);
        }

        /// <summary>
        /// Info command property
        /// </summary>
        public ICommand InfoCommand
        {
            get {
                // Only IsInfoVisible is written here, so a later read of CloseCommand can reset it
                // to false.
                var val = (ICommand)GetValue(InfoCommandProperty);
                IsInfoVisible = !(val is null);
                return val;
            }
            set => SetValue(InfoCommandProperty, value);
        }

        /// <summary>
        /// GoBack command property
        /// </summary>
        public ICommand GoBackCommand
        {
            get
            {
                // This does the opposite of OpenMenuCommand: the menu is hidden in every case, and
                // the back button shows when a command is set. If both commands are set, reading
                // GoBackCommand last leaves only the back button visible.
                var val = (ICommand)GetValue(GoBackCommandProperty);
                IsMainMenuVisible = false;
                IsBackVisible = !(val is null);
                return val;
            }
            set => SetValue(GoBackCommandProperty, value);
        }

        #endregion


        #region Ctor

        public TopHeader()
        {
            // InitializeComponent loads the XAML layout, so it must run before any element named
            // in the XAML is used.
            InitializeComponent();
        }

        #endregion

        #region Helpers

        private static Style GetDefaultHeaderStyle()
        {
            try
            {
                // Only the first merged dictionary is searched. If Application.Current is null,
                // the exception is caught below and the method returns null.
                var dict = Application.Current.Resources.MergedDictionaries.ToArray();
                if (dict is not null && dict.Length > 0 && dict[0].ContainsKey("HeaderTitle"))
                {
                    // The as cast yields null when the resource exists but is not a Style.
                    return dict[0]["HeaderTitle"] as Style;
                }
            }
            catch { }
            return default(Style);
        }

        /// <summary>
        /// Looks only in the first merged dictionary. Returns null (the default colour) when the key is
        /// missing, the value is not a Color, or the lookup throws.
        /// </summary>
        private static Color GetDefaultFrontColor()
        {
            try
            {
                var dict = Application.Current.Resources.MergedDictionaries.ToArray();
                // The theme is read when the default is built, so a later theme change does not
                // alter ControlColor's default.
                if (AppInfo.RequestedTheme == AppTheme.Dark)
                {
                    if (dict is not null && dict.Length > 0 && dict[0].ContainsKey("DefaultAppColor"))
                    {
                        if (dict[0]["DefaultAppColor"] is Color clr) return clr;
                    }

                }
                else
                {
                    if (dict is not null && dict.Length > 0 && dict[0].ContainsKey("DefaultAppColor"))
                    {
                        if (dict[0]["DefaultAppColor"] is Color clr) return clr;
                    }
                }
            }
            catch { }
            return null;
        }

        #endregion
    }
}
