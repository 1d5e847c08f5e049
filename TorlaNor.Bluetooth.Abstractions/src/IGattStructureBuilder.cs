using System.Threading.Tasks;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents the builder of the gatt structure.
    /// </summary>
    public interface IGattStructureBuilder
    {
        /// <summary>
        /// Initializes the service and characteristic gatt structure.
        /// </summary>
        /// <returns>
        /// true, when successful.
        /// </returns>
        Task<bool> InitializeGattStructureAsync();

        /// <summary>
        /// whether or not the gatt structure is initialized.
        /// </summary>
        bool IsGattStructureInitialized { get; }

    }
}
