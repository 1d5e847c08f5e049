/*
 * Scales an Image when the trigger fires: Start shrinks it to 0.95 over 250 ms and Stop returns it
 * to 1 over 250 ms, both with sine ease-in. A null sender does nothing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Gui
{
    public class AnimationButtonTrigger : TriggerAction<Image>
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public enum AnimationAction
        {
            Start,
            Stop
        }

        public AnimationAction Action { get; set; }

        /// <summary>
        /// Because Invoke is async void, it hands control back to the trigger at the first await,
        /// and the scale keeps running without the trigger waiting for it.
        /// </summary>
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
            await myElement.ScaleTo(0.95, 250, Easing.SinIn);
        }
        public async Task CancelAnimation(Image myElement)
        {
            await myElement.ScaleTo(1, 250, Easing.SinIn);
        }
    }
}
