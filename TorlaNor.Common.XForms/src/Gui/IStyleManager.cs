/*
 * Holds resource dictionaries under string keys and applies one of them by its key.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TorlaNor.Common.XForms.Gui
{
    public interface IStyleManager
    {
        IDictionary<string, IResourceDictionary> Styles { get; }

        void ApplyStyle(string key);
    }
}
