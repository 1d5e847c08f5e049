namespace TorlaNor.Obd2.Common
{
    /// <summary>
    /// ELM327 protocol numbers, as sent by AT SP / AT TP.
    /// </summary>
    public enum CommunicationProtocols
    {
        AutomaticProtocolDetection = 0,
        P6_Iso_15765_4_CAN_11bit_500kb = 6
    }
}
