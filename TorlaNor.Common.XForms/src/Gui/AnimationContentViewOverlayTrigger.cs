/*
 * Animates an Image when the trigger fires. Start sets scale 1 and then grows it to 35 times its
 * size, 200 ms per step with sine ease-in. Stop scales it back to 1 over 250 ms. A null sender
 * does nothing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Gui
{
    public class AnimationContentViewOverlayTrigger : TriggerAction<Image>
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public bool isAnimationStarted = false;

        public enum AnimationAction
        {
            Start,
            Stop
        }

        public AnimationAction Action { get; set; }

        protected override async void Invoke(Image sender)
        {
            if (sender != null)
            {
                if (Action == AnimationAction.Start)
                {
                    await PerformAnimation(sender);
                }
                else if (Action == AnimationAction.Stop)
                {
                    await CancelAnimation(sender);
                }
            }
        }

        private async Task PerformAnimation(Image myElement)
        {
            // Going to scale 1 first means a repeated Start grows the image from normal size, not
            // from the 35x it already reached.
            await myElement.ScaleTo(1, 200, Easing.SinIn);
            await myElement.ScaleTo(35, 200, Easing.SinIn);
        }
        public async Task CancelAnimation(Image myElement)
        {
            await myElement.ScaleTo(1, 250, Easing.SinIn);
        }
    }
}
