/*
 * Subclasses Xamarin.Forms Entry without adding behavior; the constructor is empty.
 */
namespace TorlaNor.Common.XForms.Controls
{
    public class TitleEntry : Xamarin.Forms.Entry
    {
        public TitleEntry()
        {
        }
    }
}
