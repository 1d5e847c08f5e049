/*
 * Reports a location service check as a bool and navigates to location services.
 */
namespace TorlaNor.Abstractions.Location
{
    public interface ILocationService
    {
        bool CheckLocationService();
        void NavigateToLocationServices();
    }
}
