// Stand-in for the MAUI Community Toolkit's behaviors that the app uses: EventToCommandBehavior
// (runs a command when an event of the element fires), IconTintColorBehavior (tints an icon) and
// StatusBarBehavior (the colour and style the page asks of the status bar).
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Behaviors
{
    /// <summary>
    /// Base of the toolkit behaviors: the behavior shares its element's BindingContext, so its
    /// bindings without a source resolve against the element's context.
    /// </summary>
    public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
    {
        protected TView View { get; private set; }

        protected override void OnAttachedTo(TView bindable)
        {
            base.OnAttachedTo(bindable);
            View = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
        }

        protected override void OnDetachingFrom(TView bindable)
        {
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            View = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = View?.BindingContext;
    }

    public class EventToCommandBehavior : BaseBehavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior),
                propertyChanged: (b, _, _) => ((EventToCommandBehavior)b).Subscribe());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        private static readonly MethodInfo _onEventMethod =
            typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>Turns the event's args into the command parameter when no CommandParameter is set.</summary>
        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            Subscribe();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unsubscribe();
            base.OnDetachingFrom(bindable);
        }

        private void Subscribe()
        {
            Unsubscribe();
            if (View == null || string.IsNullOrWhiteSpace(EventName))
            {
                return;
            }

            _event = View.GetType().GetRuntimeEvent(EventName)
                     ?? throw new ArgumentException($"{View.GetType().Name} has no event '{EventName}'.");
            _handler = _onEventMethod.CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(View, _handler);
        }

        private void Unsubscribe()
        {
            if (_event != null && View != null)
            {
                _event.RemoveEventHandler(View, _handler);
            }
            _event = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            var parameter = CommandParameter
                            ?? EventArgsConverter?.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture);
            if (Command?.CanExecute(parameter) == true)
            {
                Command.Execute(parameter);
            }
        }
    }

    /// <summary>
    /// Tints the icon of an Image or ImageButton. Without a renderer here, a font icon takes the
    /// colour; a bitmap source keeps its pixels.
    /// </summary>
    public class IconTintColorBehavior : BaseBehavior<VisualElement>
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior),
                propertyChanged: (b, _, _) => ((IconTintColorBehavior)b).ApplyTint());

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += OnViewPropertyChanged;
            ApplyTint();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.PropertyChanged -= OnViewPropertyChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Image.SourceProperty.PropertyName)
            {
                ApplyTint();
            }
        }

        private void ApplyTint()
        {
            var source = View switch
            {
                Image image => image.Source,
                ImageButton button => button.Source,
                _ => null
            };
            if (source is FontImageSource font && TintColor != null)
            {
                // This stub writes the colour into the FontImageSource itself, so every other view
                // holding the same source object changes colour too; the toolkit instead tints the
                // native image view and leaves the source's Color as it was set.
                font.Color = TintColor;
            }
        }
    }

    /// <summary>
    /// The status bar colour and style a page asks for. This machine has no status bar, so the
    /// behavior only holds them.
    /// </summary>
    public class StatusBarBehavior : BaseBehavior<Page>
    {
        public static readonly BindableProperty StatusBarColorProperty =
            BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior), Colors.Transparent);

        public static readonly BindableProperty StatusBarStyleProperty =
            BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(StatusBarBehavior), StatusBarStyle.Default);

        public Color StatusBarColor
        {
            get => (Color)GetValue(StatusBarColorProperty);
            set => SetValue(StatusBarColorProperty, value);
        }

        public StatusBarStyle StatusBarStyle
        {
            get => (StatusBarStyle)GetValue(StatusBarStyleProperty);
            set => SetValue(StatusBarStyleProperty, value);
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle
    {
        Default,
        LightContent,
        DarkContent
    }
}
