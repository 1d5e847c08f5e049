/*
 * Turns a status reply into a message string. A reply that is too short, has the wrong header or
 * has an unlisted status code gives the communication error; a bad CRC gives the CRC-received
 * error; otherwise the status byte picks the message.
 */
using TorlaNor.ModuleApi.Common.Constants;

namespace TorlaNor.ModuleApi.Common;

public static class ErrorHelper
{
    public static string GetErrorString(byte[] data, int len)
    {
        if (len < AadaModuleConstants.SeAndSwhResponseLength)
        {
            return ErrorMessages.CommunicationError;
        }

        if (data[0] == AadaModuleConstants.DataStartTag && data[1] == AadaModuleConstants.CommandLenghtTag && data[2] == AadaModuleConstants.SuccessTag)
        {
            // data[1] counts the bytes after itself, so the CRC starts at data[1] minus 2, e.g.
            // data[1] 6 puts it at bytes 4 to 7.
            if (!Crc.VerifyCrc(data, data[1] - 2))
            {
                return ErrorMessages.CrcErrorReceived;
            }

            switch (data[3])
            {
                case 0x00: // LOC_CMD_UNKNOWN:
                    return ErrorMessages.UnknowCommand;
                case 0x01: // LOC_ERR_CRC:
                    return ErrorMessages.CrcSentError;
                case 0xFF: // LOC_NOERROR
                    return ErrorMessages.Success;
                case 0xFE: // LOC_ERR_UNKNOWN
                    return ErrorMessages.ExecutionError;
                case 0xFD: // LOC_ERR_PARAM
                    return ErrorMessages.ParameterError;
            }
        }

        return ErrorMessages.CommunicationError;
    }
}
