/*
 * A trigger action for a Grid that reacts only to Stop; Start does nothing. On Stop it restores
 * full opacity in 50 milliseconds and then slides the grid back to its untranslated position.
 */
using Microsoft.Maui;

namespace TorlaNor.Common.Maui.Gui;

public class AnimationSlider : TriggerAction<Grid>
{
    private const uint _animLength = 50;

    public int Width { get; set; }
    public int Height { get; set; }
    public AnimationAction Action { get; set; }

    protected override async void Invoke(Grid sender)
    {
        if (sender is not null)
        {
            if (Action == AnimationAction.Stop)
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

    public async Task CancelAnimation(Grid myElement)
    {        
        await myElement.FadeTo(1, _animLength);
        // Runs after the fade completes and takes 100 milliseconds with a cubic ease-in.
        await myElement.TranslateTo(0, 0, 100, Easing.CubicIn);
    }
    
}
