/*
 * Whenever a Forms ProgressBar gets its native control, the control's progress drawable is
 * replaced with a drawable from the app's resources.
 */
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TorlaNor.Droid.TuningPro.Renderers
{
    public class CustomProgressBarRenderer : ProgressBarRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ProgressBar> e)
        {
            base.OnElementChanged(e);

            if (Control is not null)
            {
                var control = Control;
                // The drawable is fetched by a raw numeric resource id rather than through a
                // Resource constant.
                Drawable bg = Resources.GetDrawable(2131165272);
                if (control != null)
                {
                    control.ProgressDrawable = bg;
                }
            }
        }
    }
}
