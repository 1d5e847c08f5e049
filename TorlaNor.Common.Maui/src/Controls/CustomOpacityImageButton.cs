/*
 * Image button whose resting opacity comes from DisabledOpacity and which can blink by fading that
 * opacity to zero and back in a loop. Blinking runs only while IsBlinking is true and
 * DisabledOpacity equals 1.0; both property-changed handlers check the same pair of conditions, so
 * setting either property in any order starts or stops the loop consistently. The fade animations
 * capture DisabledOpacity when built, so they are rebuilt whenever that property changes.
 */
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TorlaNor.Common.Maui.Controls
{
    public class CustomOpacityImageButton : ImageButton
    {
        /// <summary>
        /// Full opacity; the only DisabledOpacity value at which blinking is allowed.
        /// </summary>
        private static readonly double OpacityOn = 1.0;

        public static readonly BindableProperty DisabledOpacityProperty =
        BindableProperty.Create(
        nameof(DisabledOpacity),
        typeof(double),
        typeof(CustomOpacityImageButton),
        OpacityOn,
        BindingMode.Default,
        propertyChanged: OnDisabledOpacityPropertyChanged);

        public static readonly BindableProperty IsBlinkingProperty =
        BindableProperty.Create(
        nameof(IsBlinking),
        typeof(bool),
        typeof(CustomOpacityImageButton),
        false,
        propertyChanged: OnBlinkPropertyChanged);

        private Animation parentAnimation;
        private Animation fadeOutAnimation;
        private Animation fadeInAnimation;

        public CustomOpacityImageButton()
        {
            InitAnimation();
        }

        void InitAnimation()
        {
            parentAnimation = new Animation();

            fadeOutAnimation = new Animation(
             d => Opacity = d,
             DisabledOpacity,
             0,
             Easing.Linear
            );

            fadeInAnimation = new Animation(
                d => Opacity = d,
                0,
                DisabledOpacity,
                Easing.Linear
                );

            // The first half of the timeline fades out and the second fades back in; with the 1400
            // ms length used when committing, each half lasts 700 ms.
            parentAnimation.Add(0, 0.5, fadeOutAnimation);
            parentAnimation.Add(0.5, 1, fadeInAnimation);
        }

        private static void OnDisabledOpacityPropertyChanged(
        BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is double opacity)
            {
                var imageButton = bindable as CustomOpacityImageButton;
                imageButton.BackgroundColor = Colors.Transparent;
                // Applies the new value at once, so it takes effect even when blinking is not
                // running.
                imageButton.Opacity = opacity; // When we set "Disabled" from XAML

                // Rebuilds the fades so they run between the new opacity and zero rather than the
                // old value.
                imageButton.InitAnimation();
                // For example, DisabledOpacity 0.4 with IsBlinking true stops any blink and leaves
                // the button at 0.4.
                if (opacity == OpacityOn && imageButton.IsBlinking)
                {
                    imageButton.StartAnimation();
                }
                else
                {
                    imageButton.StopAnimation();
                }
            }
        }

        static void OnBlinkPropertyChanged(
        BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is bool blink)
            {
                var imageButton = bindable as CustomOpacityImageButton;

                if (blink && imageButton.DisabledOpacity == OpacityOn)
                {
                    imageButton.StartAnimation();
                }
                else
                {
                    imageButton.StopAnimation();
                }
            }
        }

        public double DisabledOpacity
        {
            get { return (double)GetValue(DisabledOpacityProperty); }
            set { SetValue(DisabledOpacityProperty, value); }
        }

        public bool IsBlinking
        {
            get { return (bool)GetValue(IsBlinkingProperty); }
            set { SetValue(IsBlinkingProperty, value); }
        }

        private void StartAnimation()
        {
            if (this.AnimationIsRunning("BlinkingAnimation"))
            {
                return; // already running ...
            }

            // Ticks every 16 ms over 1400 ms, and the repeat callback always returns true, so the
            // loop continues until it is aborted by name.
            parentAnimation.Commit(this, "BlinkingAnimation",
                16, 1400, null, null, () => true);
        }

        private void StopAnimation()
        {
            if (this.AnimationIsRunning("BlinkingAnimation"))
            {
                this.AbortAnimation("BlinkingAnimation");
                // Aborting can leave the button part-way through a fade, so the resting opacity is
                // restored.
                this.Opacity = DisabledOpacity;
            }
        }
    }
}
