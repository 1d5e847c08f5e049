/*
 * Declares a contract with two parameterless callbacks, one for activation and one for
 * deactivation.
 */
namespace TorlaNor.Common
{
    public interface IActivatedAware
    {
        void OnActivated();
        void OnDeactivated();
    }
}
