/*
 * Mopups scale animation whose popups move in from the top and move out toward the center.
 */
using Mopups.Animations;
using Mopups.Enums;

namespace TorlaNor.Common.Maui.Gui;

public class PopupAnimation : ScaleAnimation
{
    public PopupAnimation()
    {
        PositionIn = MoveAnimationOptions.Top;
        PositionOut = MoveAnimationOptions.Center;
    }
}
