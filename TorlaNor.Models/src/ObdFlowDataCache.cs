/*
 * Pairs a serial number with an OBD error storage object.
 */
namespace TorlaNor.Models;

public class ObdFlowDataCache
{
    public string SerialNumber { get; set; }
    
    public ObdErrorStorage ObdErrorStorage { get; set; }
}
