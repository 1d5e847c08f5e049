/*
 * A XAML trigger action that fades the ContentView it is attached to, depending on Action. Start
 * dips the opacity to zero and back to one. Stop raises it to one and then fades it out. Each fade
 * lasts 350 milliseconds and runs only after the previous one completes.
 */
namespace TorlaNor.Common.Maui.Gui;

public class AnimationContentTrigger : TriggerAction<ContentView>
{
    public int Width { get; set; }
    public int Height { get; set; }
    public AnimationAction Action { get; set; }

    /// <summary>
    /// The trigger framework calls this and does not await it, so the fades run on after Invoke
    /// returns; a null sender or another Action value does nothing.
    /// </summary>
    protected override async void Invoke(ContentView sender)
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

    public enum AnimationAction
    {
        Start,
        Stop,
    }

    private async Task PerformAnimation(ContentView myElement)
    {
        await myElement.FadeTo(0, 350);
        await myElement.FadeTo(1, 350);
    }

    /// <summary>
    /// The sequence ends at opacity zero, so the view stays invisible after a Stop.
    /// </summary>
    public async Task CancelAnimation(ContentView myElement)
    {
        await myElement.FadeTo(1, 350);
        await myElement.FadeTo(0, 350);
    }
}
