/*
 * Message strings that ResponseHelper places in BaseResponse.Message to report an outcome, so
 * success and failure are told apart by this text rather than by a flag.
 */
namespace TorlaNor.ModuleApi.Common.Constants;

public static class ErrorMessages
{
    public static string Success = "success";
    public static string CommunicationError = "communication error";
    public static string UnknowCommand = "error unknown command";
    /// <summary>
    /// Set by ResponseHelper when CRC verification of a received frame fails.
    /// </summary>
    public static string CrcErrorReceived = "crc error in servicetool";
    public static string CrcSentError = "crc error in torlanor";
    public static string ParameterError = "illegal parameter";
    public static string ExecutionError = "execution failed";
    public static string PermissionError = "no permission";
    public static string CheckError = "check failed";
    public static string TypeError = "type error";
}
