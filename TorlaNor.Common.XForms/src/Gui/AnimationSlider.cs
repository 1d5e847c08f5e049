/*
 * Handles only Stop for a Grid: it restores full opacity over 50 ms, then slides the grid back to
 * offset (0,0) over 100 ms with cubic ease-in. Start, or a null sender, does nothing.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Gui
{
    public class AnimationSlider : TriggerAction<Grid>
    {
        private const uint _animLength = 50;
        public enum AnimationAction
        {
            Start,
            Stop
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public AnimationAction Action { get; set; }

        protected override async void Invoke(Grid sender)
        {
            if (sender != null && Action == AnimationAction.Stop)
            {
                await CancelAnimation(sender);
            }
        }

        public async Task CancelAnimation(Grid myElement)
        {
            // The fade is awaited first, so the slide back begins only once the grid is opaque
            // again.
            await myElement.FadeTo(1, _animLength);
            await myElement.TranslateTo(0, 0, 100, Easing.CubicIn);
        }
    }
}
