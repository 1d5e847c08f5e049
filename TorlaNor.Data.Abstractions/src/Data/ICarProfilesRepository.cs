/*
 * Declares asynchronous storage for car profiles. It covers checks for existing products and
 * profiles, listing and lookup by id, add, update and delete, and choosing the active profile. An
 * IsDemoMode flag sits beside a separate demo active-profile getter.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaNor.Data.Abstractions.Data
{
    public interface ICarProfilesRepository
    {
        bool IsDemoMode { get; set; }
        Task<bool> ProductWithSerialNumberExistAsync(string serialNumber, CancellationToken cancellationToken = default);
        Task<bool> HasCarProfileAsync(CancellationToken cancellationToken = default);
        Task<bool> HasRegisteredProductsAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Listing skips products by default, while the single-profile getters load them unless
        /// told otherwise.
        /// </summary>
        Task<IList<ICarProfile>> GetAllProfilesAsync(bool loadProducts = false, bool orderByName = true, CancellationToken cancellationToken = default);
        Task<ICarProfile> GetCarProfileByIdAsync(int id, bool loadProducts = true, CancellationToken cancellationToken = default);
        Task<bool> UpdateCarProfileAsync(ICarProfile carProfile, CancellationToken cancellationToken = default);
        Task<bool> AddCarProfileAsync(ICarProfile carProfile, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes a nullable id, so the signature allows a null active-profile id.
        /// </summary>
        Task SetActiveCarProfileAsync(int? carProfileId, CancellationToken cancellationToken = default);
        Task<bool> DeleteCarProfileByIdAsync(int id, CancellationToken cancellationToken = default);
        Task<ICarProfile> GetActiveCarProfileAsync(bool loadProducts = true, CancellationToken cancellationToken = default);
        Task<ICarProfile> GetDemoActiveCarProfileAsync(bool loadProducts = true, CancellationToken cancellationToken = default);
        Task InitAsync(CancellationToken cancellationToken = default);
    }
}
