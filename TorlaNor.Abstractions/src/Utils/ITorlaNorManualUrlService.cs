/*
 * Builds a manual URL from a serial number plus either a whole car record or, in the second
 * overload, separate car ID and group ID strings.
 */
using TorlaNor.Abstractions.Data;

namespace TorlaNor.Abstractions.Utils
{
    public interface ITorlaNorManualUrlService
    {
        string GetManualUrl(ICarData carData, string serialNumber);
        string GetManualUrl(string carId, string serialNumber, string gpGroupId);
    }
}
