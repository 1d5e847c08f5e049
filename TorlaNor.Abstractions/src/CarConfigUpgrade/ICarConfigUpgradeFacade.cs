/*
 * A single asynchronous config upgrade call that completes with an upgrade status.
 */
using System.Threading.Tasks;

namespace TorlaNor.Abstractions.CarConfigUpgrade
{
    public interface ICarConfigUpgradeFacade
    {
        Task<CarConfigUpgradeStatus> CarConfigUpgradeAsync();
    }
}
