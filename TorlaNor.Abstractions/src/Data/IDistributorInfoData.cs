/*
 * Distributor contact fields, module name, the ComboTuningXlr flag and opening times, without the
 * XML mapping that DistributorInfoData adds.
 */
namespace TorlaNor.Abstractions.Data
{
    public interface IDistributorInfoData
    {
        int? ResellerId { get; set; }
        string Company { get; set; }
        string Address { get; set; }
        string Zip { get; set; }
        string City { get; set; }
        string Country { get; set; }
        string Website { get; set; }
        string Email { get; set; }
        string Phone { get; set; }
        string ModuleName { get; set; }
        bool ComboTuningXlr { get; set; }
        IOpeningTimesData OpeningTimes { get; set; }
    }
}
