/*
 * Trigger action for an Image: on Start it makes the image visible and pulses it down to half
 * size, then to 0.95 scale; on Stop it shrinks the image to half size over 350 ms and hides it.
 * The isAnimationStarted flag links the two.
 */
namespace TorlaNor.Common.Maui.Gui;

public class AnimationButtonOverlayTrigger : TriggerAction<Image>
{    
    public bool isAnimationStarted = true;
    
    public int Width { get; set; }

    public int Height { get; set; }

    public AnimationAction Action { get; set; }

    protected override async void Invoke(Image sender)
    {
        if (sender is not null)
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
        // CancelAnimation clears this flag. The first Start after a Stop therefore skips the pulse
        // and only sets the flag again, so the pulse returns on the Start after that.
        if (isAnimationStarted)
        {
            myElement.Opacity = 1;
            await myElement.ScaleTo(0.5, 50, Easing.SinIn);
            await myElement.ScaleTo(0.95, 200, Easing.SinIn);
        }
        isAnimationStarted = true;
    }

    public async Task CancelAnimation(Image myElement)
    {
        isAnimationStarted = false;
        await myElement.ScaleTo(0.5, 350, Easing.SinIn);
        myElement.Opacity = 0;
    }
}
