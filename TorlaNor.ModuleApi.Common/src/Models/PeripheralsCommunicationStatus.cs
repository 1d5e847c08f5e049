/*
 * Holds a CommunicationStatus for each of two peripherals.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class PeripheralsCommunicationStatus
{
    public CommunicationStatus Peripheral1 { get; set; }
    public CommunicationStatus Peripheral2 { get; set; }
}
