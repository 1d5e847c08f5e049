/*
 * Blinks a ContentView with two 350 ms opacity fades when the trigger fires. Start fades it out
 * and back in, so it ends fully visible. Stop fades it in and then out, so it ends transparent. A
 * null sender does nothing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Gui
{
    public class AnimationContentTrigger : TriggerAction<ContentView>
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public enum AnimationAction
        {
            Start,
            Stop
        }

        public AnimationAction Action { get; set; }

        protected override async void Invoke(ContentView sender)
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

        private async Task PerformAnimation(ContentView myElement)
        {
            // Each fade is awaited, so the second one begins only after the first completes, about
            // 700 ms in total.
            await myElement.FadeTo(0, 350);
            await myElement.FadeTo(1, 350);
        }

        public async Task CancelAnimation(ContentView myElement)
        {
            await myElement.FadeTo(1, 350);
            await myElement.FadeTo(0, 350);
        }
    }
}
