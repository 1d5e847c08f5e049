/*
 * Maps a backend V2 CarData response onto the app's ICarData shape by copying matching fields into
 * a new CarDataEx. Fields the response has no value for are set to empty strings. Distributor
 * details are read through null-conditional access, so a response without a distributor yields a
 * DistributorInfoData whose fields are null or false rather than an exception.
 */
using TorlaNor.Abstractions.Data;
using TorlaNor.Data.Abstractions.BackendClientV2.Models;

namespace TorlaNor.Data.BackendClient.V2;

public static class BackendClientV2Converters
{
    /// <summary>
    /// carData itself must not be null, since its members are read directly. A missing Gtin becomes
    /// "", and IsGtin is true only when Gtin is non-empty.
    /// </summary>
    public static ICarData ToICarData(this CarData carData)
    {
        var res = new CarDataEx()
        {
            Gtin  = carData.Gtin ?? "",
            Cabel = "",
            CarId = carData.VehicleId,
            Engine = carData.Engine,
            EngineDisplacement = "",
            IsObd = carData.IsObd,
            KwTuning = carData.PerformanceKw,
            PsTuning = carData.PerformancePs,
            Manufacturer = carData.Manufacturer,
            MaxPower = "",
            MaxTorque = carData.Torque,
            Model = carData.Model,
            HasController = carData.IsController,
            DistributorInfo = new DistributorInfoData()
            {
                Address       = carData.Distributor?.Address,
                Company       = carData.Distributor?.Company,
                Phone         = carData.Distributor?.Phone,
                Email         = carData.Distributor?.Email,
                City          = carData.Distributor?.City,
                Country       = carData.Distributor?.Country,
                ResellerId    = int.TryParse(carData.Distributor?.ResellerId, out var i) ? i : null,
                Zip           = carData.Distributor?.ZipCode,
                ModuleName    = carData.Distributor?.Module,
                Website       = carData.Distributor?.Website,
                ComboTuningXlr= carData.Distributor?.ComboTuningXlr ?? false
            },
            IsGtin = (carData.Gtin ?? "").Length > 0,
            SoftwareFileName = carData.SoftwareFileName,
            MotorIdTorlaNor  = carData.MotorIdTorlaNor,
            GpGroupId = carData.GpGroupId,
            ChipId = carData.Chip?.ChipId ?? -1
        };
        return res;
    }
}
