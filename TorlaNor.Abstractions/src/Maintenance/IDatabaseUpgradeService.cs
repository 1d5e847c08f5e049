/*
 * A single database upgrade attempt that returns nothing to the caller.
 */
namespace TorlaNor.Abstractions.Maintenance
{
    public interface IDatabaseUpgradeService
    {
        void TryUpgrading();
    }
}
