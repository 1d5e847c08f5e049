/*
 * Holds a settable PIN string behind IPinContainer; the PIN starts out null.
 */
using TorlaNor.Abstractions;

namespace TorlaNor.Common
{
    public class PinContainer : IPinContainer
    {
        public string Pin { get; set; }

        public PinContainer()
        {
        
        }
    }
}
