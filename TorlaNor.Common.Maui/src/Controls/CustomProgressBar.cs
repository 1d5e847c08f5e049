/*
 * Subclasses the MAUI ProgressBar without adding any behavior.
 */
using Microsoft.Maui.Controls;

namespace TorlaNor.Common.Maui.Controls
{
    public class CustomProgressBar : ProgressBar
    {
        public CustomProgressBar()
        {

        }
    }
}
