/*
 * Names the two page orientations, portrait and landscape, as 0 and 1.
 */
namespace TorlaNor.Common.Maui.Gui;

public enum PageOrientation
{
    Portrait = 0,
    Landscape = 1
}
