/*
 * Event arguments carrying one PageOrientation value, set in the constructor and read-only
 * afterwards.
 */
namespace TorlaNor.Common.Maui.Gui;

public class PageOrientationEventArgs : EventArgs
{
    public PageOrientationEventArgs(PageOrientation orientation)
    {
        Orientation = orientation;
    }

    public PageOrientation Orientation { get; }
}
