/*
 * Each time a Forms Entry gets a native control, the control loses its default background, gets a
 * numeric keyboard and gets white hint text.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using TorlaNor.Droid.TuningPro.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TorlaNor.Droid.TuningPro.Renderers
{
    class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context){ 
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Styling is skipped when no native control exists yet.
            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                // A transparent fill replaces the default background drawable.
                gd.SetColor((int)Android.Graphics.Color.Transparent);
                Control.Background = gd;
                // SetRawInputType picks a number keyboard without installing a key listener, so it
                // changes only which keyboard appears.
                Control.SetRawInputType(InputTypes.ClassNumber);
                
                Control.SetHintTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
            }
        }
    }
}
