/*
 * Walks up the Parent chain from the element's parent and returns the first Page it finds. The
 * element itself is never tested, and null is returned for a null element or when no ancestor is a
 * Page.
 */
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Helpers
{
    public static class ViewHelpers
    {
        public static Page GetParentPage(this VisualElement element)
        {
            if (element != null)
            {
                Element result = element.Parent;

                while (result != null)
                {
                    if (result is Page page)
                    {
                        return page;
                    }
                    result = result.Parent;
                }
            }

            return null;
        }
    }
}
