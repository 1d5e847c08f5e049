/*
 * Builds BaseResponse and GenericResponse<T> results in which the outcome is carried only by a
 * Message taken from ErrorMessages or from the frame's error bytes. The CRC checks verify a
 * received frame, and success builders wrap an optional Data payload. The generic overloads reuse
 * the non-generic builders and copy only their Message into a new GenericResponse<T>.
 */
using TorlaNor.ModuleApi.Common.Constants;
using TorlaNor.ModuleApi.Common.Models;

namespace TorlaNor.ModuleApi.Common.Helpers;

internal class ResponseHelper
{
    public static BaseResponse CheckCRCAndReturnSuccess(byte[] receiveData)
    {
        if (CheckCRC(receiveData, out BaseResponse crcCheckErrorOrNull))
        {
            return ReturnSuccess();
        }
        else
        {
            return crcCheckErrorOrNull;
        }
    }

    /// <summary>
    /// Even on success, the out response holds the CRC error message with default Data, so read it
    /// only when this returns false.
    /// </summary>
    public static bool CheckCRC<T>(byte[] receiveData, out GenericResponse<T> response)
    {
        var success = CheckCRC(receiveData, out BaseResponse errorResponse);
        response = new GenericResponse<T>(errorResponse);
        return success;
    }

    public static BaseResponse ReturnFailedWithCommError()
    {
        return new BaseResponse
        {
            Message = ErrorMessages.CommunicationError
        };
    }

    public static BaseResponse ReturnFailedWithErrorType(byte[] receiveData)
    {
        // The whole frame and its length go to ErrorHelper.GetErrorString, which produces the
        // message text.
        var errorMessage = ErrorHelper.GetErrorString(receiveData, receiveData.Length);

        return new BaseResponse
        {
            Message = errorMessage
        };
    }

    public static BaseResponse ReturnFailedWithMessage(string message)
    {
        return new BaseResponse
        {
            Message = message
        };
    }

    public static GenericResponse<T> ReturnFailedWithErrorType<T>(byte[] receiveData)
    {
        return new GenericResponse<T>(ReturnFailedWithErrorType(receiveData));
    }

    public static GenericResponse<T> ReturnFailedWithMessage<T>(string message)
    {
        return new GenericResponse<T>(ReturnFailedWithMessage(message));
    }

    public static GenericResponse<T> ReturnSuccess<T>(T data)
    {
        var successBaseReponse = ReturnSuccess();

        return new GenericResponse<T>(successBaseReponse)
        {
            Data = data
        };
    }

    public static BaseResponse ReturnSuccess()
    {
        return new BaseResponse
        {
            Message = ErrorMessages.Success
        };
    }

    private static bool CheckCRC(byte[] receiveData, out BaseResponse response)
    {
        // Preset to the CRC error message so the out parameter is assigned on every path.
        response = new BaseResponse(ErrorMessages.CrcErrorReceived);
        // Passes the frame's second byte minus two as the second argument to Crc.VerifyCrc; arrays
        // shorter than two bytes throw IndexOutOfRangeException.
        if (!Crc.VerifyCrc(receiveData, receiveData[1] - 2))
        {
            return false;
        }

        return true;
    }
}
