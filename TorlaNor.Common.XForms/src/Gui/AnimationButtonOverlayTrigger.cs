using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Gui
{
    /// <summary>
    /// AnimationButtonOverlayTrigger class that animates a given image control.
    ///
    /// Parameters:  Action: start or stop performing the animation on the element.
    /// </summary>
    public class AnimationButtonOverlayTrigger : TriggerAction<Image>
    {
        // Start image animation
        public bool isAnimationStarted = true;

        public int Width { get; set; }

        public int Height { get; set; }

        // Animation action modes
        public enum AnimationAction { Start, Stop };

        // What animation action should be performed
        public AnimationAction Action { get; set; }

        /// <summary>
        /// async void: errors in the animation are not seen by the trigger's caller.
        /// </summary>
        protected override async void Invoke(Image sender)
        {
            if (sender != null)
            {
                switch (Action)
                {
                    case AnimationAction.Start:
                        {
                            await PerformAnimation(sender);
                            break;
                        }

                    case AnimationAction.Stop:
                        {
                            await CancelAnimation(sender);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Perform animation on a given element.
        /// </summary>
        /// <param name="myElement">Image control.</param>
        private async Task PerformAnimation(Image myElement)
        {
            // After a Stop, the next Start only sets the flag again without animating; the start
            // after that animates.
            if (isAnimationStarted)
            {
                myElement.Opacity = 1;
                await myElement.ScaleTo(0.5, 50, easing: Easing.SinIn);
                await myElement.ScaleTo(0.95, 200, easing: Easing.SinIn);
            }

            isAnimationStarted = true;
        }

        /// <summary>
        /// Cancel animation in a given element.
        /// </summary>
        /// <param name="myElement">Image control.</param>
        public async Task CancelAnimation(Image myElement)
        {
            // Cleared first so that a following Start skips one animation.
            this.isAnimationStarted = false;
            await myElement.ScaleTo(0.5, 350, easing: Easing.SinIn);

            myElement.Opacity = 0;
        }
    }
}
