namespace TorlaNor.Abstractions.SerialNumberValidation
{
    /// <summary>
    /// Reads validity, module generation and product type from a serial number.
    /// </summary>
    public interface ISerialNumberValidatorService
    {
        ISerialNumberValidatorResult CheckTorlaNorSerialNumber(string serialNumber);
        ModuleGenerationVersion CheckDeviceGenerationFromSerialNumber(string serialNumber);
        ProductTypeInfo ProductTypeIdFromSerialNumber(string serialNumber);
        bool IsValidObdDongleSerialNumber(string serialNumber);
        bool IsValidControllerSerialNumber(string serialNumber);
    }
}
