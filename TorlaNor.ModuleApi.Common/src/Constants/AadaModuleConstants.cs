namespace TorlaNor.ModuleApi.Common.Constants;

/// <summary>
/// Reply frame tags. A reply is one 16-byte package; the acknowledge frame is
/// AA 06 FF FF [crc], the same frame ErrorHelper reads as LOC_NOERROR.
/// </summary>
public static class AadaModuleConstants
{
    public const int SeAndSwhResponseLength = 16;
    public const byte DataStartTag = 0xAA;
    public const byte CommandLenghtTag = 0x06;
    public const byte SuccessTag = 0xFF;
    public const byte CrcFirstByteTag = 0xFF;
}
