/*
 * A base popup that ignores taps on its background, hides the Shell navigation bar, opens modally
 * and uses a Mopups PopupAnimation.
 */
using System.Runtime.CompilerServices;
using Mopups.Animations;
using Mopups.Pages;

namespace TorlaNor.Common.Maui.Gui;

public abstract class SimpleBasePopupPage : PopupPage
{
    protected SimpleBasePopupPage()
    {
        CloseWhenBackgroundIsClicked = false;
        Shell.SetNavBarIsVisible(this, false);
        Shell.SetPresentationMode(this, PresentationMode.Modal);

        Animation = new PopupAnimation();
    }
}
