/*
 * Trigger action that gives an Image a press effect. Start eases it down to 95% scale over 250 ms,
 * and Stop eases it back to full size over the same time. Each ScaleTo begins from the image's
 * current scale.
 */
namespace TorlaNor.Common.Maui.Gui;

public class AnimationButtonTrigger : TriggerAction<Image>
{
    public enum AnimationAction
    {
        Start,
        Stop
    }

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
        await myElement.ScaleTo(0.95, 250, Easing.SinIn);
    }

    public async Task CancelAnimation(Image myElement)
    {
        await myElement.ScaleTo(1, 250, Easing.SinIn);        
    }
}
