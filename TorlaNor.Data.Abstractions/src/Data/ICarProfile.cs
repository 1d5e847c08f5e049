/*
 * Describes a car profile with display data and a list of registered products. For each of the
 * tuning, XLR and Rx product kinds it offers an accessor, a delete method, a registration check
 * and a Has property.
 */
using System.Collections.Generic;

namespace TorlaNor.Data.Abstractions.Data
{
    public interface ICarProfile 
    {
        /// <summary>
        /// Nullable, so a profile can exist without an id.
        /// </summary>
        int? Id { get; set; }
        bool IsDefault { get; set; }
        bool IsDemo { get; set; }
        string ProfileName { get; set; }
        string Description { get; set; }
        string Image { get; set; }
        string Tag { get; set; }
        IList<IRegisteredProduct> RegisteredProducts { get; set; }
        IRegisteredProduct RegisteredTuningProduct { get; }
        IRegisteredProduct RegisteredXlrProduct { get; }
        IRegisteredProduct RegisteredRxProduct { get; }
        void DeleteXlr();
        void DeleteTuning();
        void DeleteRx();
        bool IsXlrRegistered();
        bool IsTuningRegistered();
        bool IsRxRegistered();
        bool HasXlr { get; }
        bool HasTuning { get; }
        bool HasRx { get; }
    }
}
