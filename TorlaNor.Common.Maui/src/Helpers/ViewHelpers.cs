/*
 * Walks up the Parent chain, starting above the element itself, and returns the nearest enclosing
 * Page. It returns null for a null element or when no ancestor is a Page.
 */
namespace TorlaNor.Common.Maui.Helpers;

public static class ViewHelpers
{
    public static Page GetParentPage(this VisualElement element)
    {
        if (element != null)
        {
            var parent = element.Parent;

            while (parent != null)
            {
                if (parent is Page page)
                    return page;

                parent = parent.Parent;
            }
        }

        return null;
    }
}
