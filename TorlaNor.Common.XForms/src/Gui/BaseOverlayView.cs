/*
 * Abstract overlay view that exposes a bindable SafePadding. Each time IsVisible changes, it calls
 * OnActivated or OnDeactivated on a binding context that implements IActivatedAware.
 */
using Microsoft.Maui.Controls;

namespace TorlaNor.Common.Maui.Gui
{
    public abstract class BaseOverlayView : ContentView
    {
        public static readonly BindableProperty SafePaddingProperty = BindableProperty.Create("SafePadding", typeof(Thickness), typeof(BaseOverlayView));

        public Thickness SafePadding
        {
            get { return (Thickness)GetValue(SafePaddingProperty); }
            set { SetValue(SafePaddingProperty, value); }
        }

        protected BaseOverlayView()
        {
            // The BindingContext is read at the moment of each change, so a context set after
            // construction is still notified. A context without the interface is ignored.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsVisible")
                {
                    var vmAwareObject = BindingContext as IActivatedAware;
                    if (vmAwareObject != null)
                    {
                        if (IsVisible)
                        {
                            vmAwareObject.OnActivated();
                        }
                        else
                        {
                            vmAwareObject.OnDeactivated();
                        }
                    }
                }
            };
        }
    }
}
