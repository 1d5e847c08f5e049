/*
 * Trigger action for an Image. On Start it grows the image to 35 times its size, and on Stop it
 * eases it back to its natural scale over 250 ms.
 */
namespace TorlaNor.Common.Maui.Gui;

public class AnimationContentViewOverlayTrigger : TriggerAction<Image>
{
    public enum AnimationAction
    {
        Start,
        Stop
    }

    public bool isAnimationStarted = false;
    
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
        // Scaling to 1 first makes each Start replay the 200 ms growth from natural size, even
        // when the image is still enlarged from an earlier Start.
        await myElement.ScaleTo(1, 200, Easing.SinIn);
        await myElement.ScaleTo(35, 200, Easing.SinIn);
    }

    public async Task CancelAnimation(Image myElement)
    {
        await myElement.ScaleTo(1, 250, Easing.SinIn);        
    }
}
