/*
 * Two values naming a page's portrait or landscape orientation.
 */
namespace TorlaNor.Common.XForms.Gui
{
    public enum PageOrientation
    {
        Portrait,
        Landscape,
    }
}
