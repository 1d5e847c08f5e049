/*
 * AnimationNavigationPage subtype that content pages detect by type when they appear.
 */
using FormsControls.Base;

namespace TorlaNor.Common.XForms.Gui
{
    public class CustomNavigationPage : AnimationNavigationPage
    {
        public CustomNavigationPage() : base()
        {
        }
    }
}
