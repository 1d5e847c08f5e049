using TorlaNor.ModuleApi.Common.Abstraction;
using TorlaNor.ModuleApi.Common.Constants;
using TorlaNor.ModuleApi.Common.Exceptions;
using TorlaNor.ModuleApi.Common.Helpers;
using TorlaNor.ModuleApi.Common.Models;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace TorlaNor.ModuleApi.Common
{
    ///<inheritdoc/>
    public class TorlaNorModuleApi : ITorlaNorModuleApi
    {
        private readonly ITorlaNorCommunicationManager _commManager;

        public TorlaNorModuleApi(ITorlaNorCommunicationManager commManager)
        {
            _commManager = commManager;
        }

        #region General commands

        #region Implemented

        /// <inheritdoc/>
        public async Task<GenericResponse<FirmwareVersionResponse>> GetFirmwareVersionAsync(bool getSerialNumber = true, bool getFirmwaretype = true, CancellationToken cancellationToken = default)
        {
            try
            {
                var arg = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetFirmwareVersion, arg, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == 0x0E && response[2] == (byte)CommandCodes.GetFirmwareVersion)
                {
                    if (!ResponseHelper.CheckCRC<FirmwareVersionResponse>(response, out var failResponse))
                    {
                        return failResponse;
                    }
                    // Byte 8 is the processor type; only 0x01 and 0x04 are accepted, and any other
                    // value fails the whole request.
                    if (response[8] != 0x01 && response[8] != 0x04)
                    {
                        return ResponseHelper.ReturnFailedWithMessage<FirmwareVersionResponse>(ErrorMessages.CheckError);

                    }
                    var crsType = GetCrsType(response[5], response[7], response[11]);

                    FirmwareVersionResponse fwVersion = new()
                    {

                        FwVersion = $"{response[3]}.{response[4]}",
                        HardwareVersion = $"{response[5]}.{response[6]}",
                        CrsType = crsType,
                        ProcessorType = response[8],
                        NoOfChannels = response[9],
                        NoOfMappings = response[10],
                        Error = 0
                    };

                    // Serial number and firmware type are fetched with extra round trips. Their
                    // failures are ignored and simply leave those fields unset. These calls do not
                    // pass the cancellation token.
                    if (getSerialNumber)
                    {
                        var serialResponse = await GetFirmwareSerialNumberAsync();

                        if (serialResponse.Message == ErrorMessages.Success)
                        {
                            fwVersion.SerialNumber = serialResponse.Data;
                        }
                    }

                    if (getFirmwaretype)
                    {
                        var fwTypeResponse = await GetFirmwareTypeAsync();

                        if (fwTypeResponse.Message == ErrorMessages.Success)
                        {
                            fwVersion.FwType = fwTypeResponse.Data;
                        }
                    }

                    return ResponseHelper.ReturnSuccess(fwVersion);
                }
                else
                {
                    return ResponseHelper.ReturnFailedWithErrorType<FirmwareVersionResponse>(response);
                }
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);

            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> JumpToBootLoaderAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.JumpToBootLoader, args, cancellationToken);

                // This is the generic acknowledge frame shared by every setter: start tag, the
                // fixed length tag, the success tag and the first CRC byte. Any other reply is
                // decoded as an error type.
                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }
        #endregion

        #region Not implemented

        /// <inheritdoc/>
        public async Task<BaseResponse> SetFrequencyAsync(int frequency, CancellationToken cancellationToken = default)
        {
            try
            {
                // Convert.ToByte throws OverflowException outside 0..255, which is wrapped.
                var frequencyByte = Convert.ToByte(frequency);

                var args = new byte[5];

                args[0] = frequencyByte;

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.Frequency, args, cancellationToken);

                // The module must echo the frequency at byte 4, which shows the setting it
                // applied.
                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == 0x0A && response[2] == (byte)CommandCodes.Frequency && response[3] == 0x00 && response[4] == frequencyByte)
                {
                    if (response[8] != 0x01 && response[8] != 0x04)
                    {
                        return new BaseResponse() { Message = ErrorMessages.CheckError };

                    }
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<int?>> GetFrequencyAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.Frequency, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag)
                {
                    if (!ResponseHelper.CheckCRC<int?>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    // Checks only the length and the start tag, not the command echo, and byte 4
                    // carries the frequency.
                    return ResponseHelper.ReturnSuccess<int?>(response[4]);
                }

                return ResponseHelper.ReturnFailedWithErrorType<int?>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetTuningBypassAsync(bool bypassEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [Convert.ToByte(bypassEnabled)];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.Bypass, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<bool>> IsTuningBypassActiveAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetBypass, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetBypass)
                {
                    if (!ResponseHelper.CheckCRC<bool>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3] != 0);
                }

                return ResponseHelper.ReturnFailedWithErrorType<bool>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<long?>> GetFirmwareSerialNumberAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetFirmwareSerialNumber, args, cancellationToken);

                // No length check before indexing, so a reply shorter than 35 bytes throws and is
                // wrapped.
                if (response[0] == AadaModuleConstants.DataStartTag && response[1] == 0x26 && response[2] == (byte)CommandCodes.GetFirmwareSerialNumber)
                {
                    if (!ResponseHelper.CheckCRC<long?>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    // The thirteen reply bytes 22..34 are each one decimal digit, joined in order.
                    // A byte of 10 or more adds extra digits and can make the parse fail, in which
                    // case null is returned as a success.
                    var serialString = $"{response[22]}{response[23]}{response[24]}{response[25]}{response[26]}{response[27]}{response[28]}{response[29]}{response[30]}{response[31]}{response[32]}{response[33]}{response[34]}";

                    long? serialNumber = null;

                    if (long.TryParse(serialString, out var parsedValue))
                    {
                        serialNumber = parsedValue;
                    }

                    return ResponseHelper.ReturnSuccess(serialNumber);
                }

                return ResponseHelper.ReturnFailedWithErrorType<long?>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetBluetoothMacAddressAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetBluetoothMacAddress, new byte[1], cancellationToken);

                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetBluetoothMacAddress)
                {
                    if (!ResponseHelper.CheckCRC<string>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var macBytes = new byte[17];

                    // The MAC address is read as 17 text characters in the form XX:XX:XX:XX:XX:XX,
                    // starting at byte 3.
                    Array.ConstrainedCopy(response, 3, macBytes, 0, 17);

                    return ResponseHelper.ReturnSuccess(Encoding.UTF8.GetString(macBytes));
                }

                return ResponseHelper.ReturnFailedWithErrorType<string>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<long?>> GetProductionIdNumberAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetProductionIDNumber, new byte[1], cancellationToken);

                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetProductionIDNumber)
                {
                    if (!ResponseHelper.CheckCRC<long?>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var productionIdString = $"{response[22]}{response[23]}{response[24]}{response[25]}{response[26]}{response[27]}{response[28]}{response[29]}{response[30]}{response[31]}{response[32]}{response[33]}{response[34]}";

                    long? productionId = null;

                    if (long.TryParse(productionIdString, out var parsedValue))
                    {
                        productionId = parsedValue;
                    }

                    return ResponseHelper.ReturnSuccess(productionId);
                }

                return ResponseHelper.ReturnFailedWithErrorType<long?>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetSerialNumberAsync(long serialNumber, CancellationToken cancellationToken = default)
        {
            try
            {
                var serialNumberString = serialNumber.ToString();

                // The serial must have exactly 13 decimal digits, so negative numbers and values
                // with leading zeros are refused. Each digit is then sent as its own byte, the
                // inverse of GetFirmwareSerialNumberAsync.
                if (serialNumberString.Length != 13)
                {
                    return ResponseHelper.ReturnFailedWithMessage("Serial number does not have 13 digits.");
                }

                var commandArgs = new byte[13];

                for (var i = 0; i < commandArgs.Length; i++)
                {
                    commandArgs[i] = (byte)int.Parse(serialNumberString.ElementAt(i).ToString());
                }

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SerialNumber, commandArgs, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }
        #endregion
        #endregion

        #region Hardware commands

        #region Implemented

        /// <inheritdoc/>
        public async Task<BaseResponse> SetHardwareBypassAsync(BypassMode mode, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [(byte)mode];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.HwBypass, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetDiagnosticHardwareBypassAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.DiagnosticHardwareBypass, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<char?>> GetFirmwareTypeAsync(CancellationToken cancellationToken = default)
        {
            var args = new byte[1];

            var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetFirmwareType, args, cancellationToken);

            if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag)
            {
                if (!ResponseHelper.CheckCRC<char?>(response, out var failResponse))
                {
                    return failResponse;
                }

                var fwType = response[3];

                // Only the uppercase ASCII letters A..Z (65..90) are accepted as a firmware type.
                // This method has no try/catch, so transport exceptions are not wrapped.
                if (fwType < 65 || fwType > 90)
                {
                    return ResponseHelper.ReturnFailedWithMessage<char?>("Firmware type in wrong format error");
                }

                return ResponseHelper.ReturnSuccess<char?>((char)fwType);
            }

            return ResponseHelper.ReturnFailedWithErrorType<char?>(response);
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<VariantCoding>> GetVariantCodingAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetVariantCoding, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetVariantCoding)
                {
                    if (!ResponseHelper.CheckCRC<VariantCoding>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var variantCoding = new VariantCoding()
                    {
                        IsBlackLabelModule = response[3] != 0,
                        IsWhiteLabelModule = response[4] != 0,
                        IsRxModule = response[5] != 0
                    };

                    return ResponseHelper.ReturnSuccess(variantCoding);
                }

                return ResponseHelper.ReturnFailedWithErrorType<VariantCoding>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }
        #endregion

        #region Not Implemented

        /// <inheritdoc/>
        public async Task<BaseResponse> SetVariantCodingAsync(VariantCoding variantCoding, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args =
                [
                    Convert.ToByte(variantCoding.IsBlackLabelModule),
                    Convert.ToByte(variantCoding.IsWhiteLabelModule),
                    Convert.ToByte(variantCoding.IsRxModule)
                ];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetVariantCoding, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ResetVariantCodingAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ResetVariantCoding, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<byte>> GetMicroControllerTemperatureAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetMicroControllerTemperature, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetMicroControllerTemperature)
                {
                    if (!ResponseHelper.CheckCRC<byte>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3]);
                }

                return ResponseHelper.ReturnFailedWithErrorType<byte>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelValue>> GetChannelValuesAsync(byte channelIdx, CancellationToken cancellationToken = default)
        {
            try
            {
                if (channelIdx > 8)
                {
                    return ResponseHelper.ReturnFailedWithMessage<ChannelValue>("Channel index must be between 0 and 8.");
                }

                byte[] args = [channelIdx];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetChannelValues, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetChannelValues)
                {
                    if (!ResponseHelper.CheckCRC<ChannelValue>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var channelValue = new ChannelValue()
                    {
                        ChannelIndex = (byte)(response[3] & 0x0F),
                        SensorType = (SensorType)((response[3] >> 4) & 0x0F),
                        InputValue = BitConverter.ToUInt16(response, 4),
                        OutputValue = BitConverter.ToUInt16(response, 6)
                    };

                    return ResponseHelper.ReturnSuccess(channelValue);
                }

                return ResponseHelper.ReturnFailedWithErrorType<ChannelValue>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<byte>> GetMappingAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetMapping, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetMapping)
                {
                    if (!ResponseHelper.CheckCRC<byte>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3]);
                }

                return ResponseHelper.ReturnFailedWithErrorType<byte>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetMappingAsync(byte mappingIdx, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [mappingIdx];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetMapping, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<Tuple<byte, ushort>>> GetSupplyVoltageAsync(byte vcc, CancellationToken cancellationToken = default)
        {
            try
            {
                // vcc is a byte, so the < 0 test never holds; the accepted values are 0..3.
                if (vcc < 0x00 || vcc > 0x03)
                {
                    return ResponseHelper.ReturnFailedWithMessage<Tuple<byte, ushort>>("Wrong vcc input.");
                }

                byte[] args = [vcc];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetSupplyVoltage, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetSupplyVoltage)
                {
                    if (!ResponseHelper.CheckCRC<Tuple<byte, ushort>>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(new Tuple<byte, ushort>(response[3], BitConverter.ToUInt16(response, 4)));
                }

                return ResponseHelper.ReturnFailedWithErrorType<Tuple<byte, ushort>>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }

        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetChannelConfigAsync(ChannelConfig configChannel, CancellationToken cancellationToken = default)
        {
            try
            {
                // Bytes 4..6 stay zero. Timing goes at 7..8, then X1, X2, Y1 and Y2 as
                // little-endian int32 at 9, 13, 17 and 21, filling all 25 bytes.
                var args = new byte[25];

                args[0] = (byte)configChannel.ChannelNumber;
                args[1] = (byte)configChannel.ChannelType;
                args[2] = (byte)configChannel.ChannelConversion;
                args[3] = (byte)configChannel.SentSensorType;
                var timings = BitConverter.GetBytes(configChannel.Timing);
                args[7] = timings[0];
                args[8] = timings[1];
                var x1s = BitConverter.GetBytes(configChannel.X1);
                args[9] = x1s[0];
                args[10] = x1s[1];
                args[11] = x1s[2];
                args[12] = x1s[3];
                var x2s = BitConverter.GetBytes(configChannel.X2);
                args[13] = x2s[0];
                args[14] = x2s[1];
                args[15] = x2s[2];
                args[16] = x2s[3];
                var y1 = BitConverter.GetBytes(configChannel.Y1);
                args[17] = y1[0];
                args[18] = y1[1];
                args[19] = y1[2];
                args[20] = y1[3];
                var y2 = BitConverter.GetBytes(configChannel.Y2);
                args[21] = y2[0];
                args[22] = y2[1];
                args[23] = y2[2];
                args[24] = y2[3];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetReadingsConfig, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelConfig>> GetChannelConfigTuningAsync(ushort channelIndex, CancellationToken cancellationToken = default)
        {
            // Channels 0..6 are valid for tuning config. An out-of-range index throws instead of
            // returning a failure response, and this method has no wrapping try.
            if (channelIndex < 0 || channelIndex > 6)
            {
                throw new ModuleClientException($"Channel index {channelIndex} not supported");
            }

            var getResponse = await GetConfigChannelAsync(channelIndex, cancellationToken);
            if (getResponse.Message != ErrorMessages.Success)
            {
                return ResponseHelper.ReturnFailedWithMessage<ChannelConfig>(getResponse.Message);
            }

            // The reply is the raw frame, so its fields sit one position later than in the set
            // buffer: setter byte k maps to reply byte k + 3.
            var channelConfig = new ChannelConfig()
            {
                ChannelNumber = getResponse.Data[3],
                ChannelType = getResponse.Data[4],
                ChannelConversion = getResponse.Data[5],
                SentSensorType = getResponse.Data[6],
                Timing = BitConverter.ToUInt16(getResponse.Data, 10),
                X1 = BitConverter.ToInt32(getResponse.Data, 12),
                X2 = BitConverter.ToInt32(getResponse.Data, 16),
                Y1 = BitConverter.ToInt32(getResponse.Data, 20),
                Y2 = BitConverter.ToInt32(getResponse.Data, 24),
            };

            return ResponseHelper.ReturnSuccess(channelConfig);
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelConfig>> GetChannelConfigXlrAsync(ushort channelIndex, CancellationToken cancellationToken = default)
        {
            // The XLR config only has channels 0 and 1.
            if (channelIndex < 0 || channelIndex > 1)
            {
                throw new ModuleClientException($"Channel index {channelIndex} not supported");
            }

            var getResponse = await GetConfigChannelAsync(channelIndex, cancellationToken);
            if (getResponse.Message != ErrorMessages.Success)
            {
                return ResponseHelper.ReturnFailedWithMessage<ChannelConfig>(getResponse.Message);
            }

            var channelConfig = new ChannelConfig()
            {
                ChannelNumber = getResponse.Data[3],
                ChannelType = getResponse.Data[4],
                ChannelConversion = getResponse.Data[5],
            };

            return ResponseHelper.ReturnSuccess(channelConfig);
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOptNeutralAsync(ChannelOptBase channelOptNeutral, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[5];

                args[0] = channelOptNeutral.Channel;
                // Type byte 0 means neutral optimization; the command code is the same one the
                // relative and arbitrary setters use.
                args[1] = 0x00;
                args[2] = channelOptNeutral.Mapping;

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XChannelOptimization, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelOptBase>> GetOptimizationAsync(byte channelIdx, byte mappingIdx, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[4];

                args[0] = channelIdx;
                args[1] = mappingIdx;

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetXChannelOptimization, args, cancellationToken);

                // No length check here because this reply varies in length with the point count.
                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetXChannelOptimization)
                {
                    if (!ResponseHelper.CheckCRC<ChannelOptBase>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    ChannelOptBase channelOpt;

                    // Byte 4 is the optimization type and picks the model subclass; an unknown
                    // type returns a failure message without throwing.
                    switch (response[4])
                    {
                        case 0:
                            channelOpt = new ChannelOptBase()
                            {
                                Channel = response[3],
                                Mapping = response[5]
                            };
                            break;
                        case 1:
                        case 2:
                        case 4:
                        case 5:
                            channelOpt = new ChannelOptRelativeAbsolute()
                            {
                                Channel = response[3],
                                Mapping = response[5],
                                Count = response[7],
                                Triggers = ExtractEmbeddedData(response, 8, response[7]),
                                DecValues = ExtractEmbeddedData(response, 8 + 2 * response[7], response[7]),
                            };
                            break;
                        case 3:
                            channelOpt = new ChannelOptArbitrary()
                            {
                                Channel = response[3],
                                Mapping = response[5],
                                Count = response[7],
                                Xs = ExtractEmbeddedData(response, 8, response[7]),
                                Ys = ExtractEmbeddedData(response, 8 + 2 * response[7], response[7]),
                            };
                            break;
                        case 6:
                        case 7:
                        case 8:
                            channelOpt = new ChannelOptXLR()
                            {
                                Channel = response[3],
                                Mapping = response[5],
                                Count = response[7],
                                Xs = ExtractEmbeddedData(response, 8, response[7]),
                                Ys = ExtractEmbeddedData(response, 8 + 2 * response[7], response[7]),
                            };
                            break;
                        default:
                            return new GenericResponse<ChannelOptBase>() { Message = $"Unknown optimization type {response[4]}" };
                    }

                    // The type is set after construction so every branch shares it; the Get*
                    // helpers below depend on both this field and the concrete class.
                    channelOpt.OptimizationType = (OptimizationType)response[4];

                    return ResponseHelper.ReturnSuccess(channelOpt);
                }

                return ResponseHelper.ReturnFailedWithErrorType<ChannelOptBase>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public GenericResponse<ChannelOptBase> GetOptNeutral(ChannelOptBase optimization)
        {
            // Requires the exact base type, so a subclass object that claims Neutral is rejected.
            if (optimization.OptimizationType == OptimizationType.Neutral && optimization.GetType() == typeof(ChannelOptBase))
            {
                return ResponseHelper.ReturnSuccess(optimization);
            }

            return ResponseHelper.ReturnFailedWithMessage<ChannelOptBase>("Cannot get Neutral optimization from given data.");
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOptRelativeAsync(ChannelOptRelativeAbsolute channelOptRelative, CancellationToken cancellationToken = default)
        {
            return await SetOptRelativeAbsoluteAsync(channelOptRelative, OptimizationType.Relative, cancellationToken);
        }

        /// <inheritdoc/>
        public GenericResponse<ChannelOptRelativeAbsolute> GetOptRelative(ChannelOptBase optimization)
        {
            if (optimization.OptimizationType == OptimizationType.Relative && optimization.GetType() == typeof(ChannelOptRelativeAbsolute))
            {
                if (optimization is ChannelOptRelativeAbsolute channelOptRel)
                {
                    return ResponseHelper.ReturnSuccess(channelOptRel);
                }
            }

            return ResponseHelper.ReturnFailedWithMessage<ChannelOptRelativeAbsolute>("Cannot get Relative optimization from given data.");
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOptAbsoluteAsync(ChannelOptRelativeAbsolute channelOptAbsolute, CancellationToken cancellationToken = default)
        {
            return await SetOptRelativeAbsoluteAsync(channelOptAbsolute, OptimizationType.Absolute, cancellationToken);
        }

        /// <inheritdoc/>
        public GenericResponse<ChannelOptRelativeAbsolute> GetOptAbsolute(ChannelOptBase optimization)
        {
            if (optimization.OptimizationType == OptimizationType.Absolute && optimization.GetType() == typeof(ChannelOptRelativeAbsolute))
            {
                if (optimization is ChannelOptRelativeAbsolute channelOptRel)
                {
                    return ResponseHelper.ReturnSuccess(channelOptRel);
                }
            }

            return ResponseHelper.ReturnFailedWithMessage<ChannelOptRelativeAbsolute>("Cannot get Absolute optimization from given data.");
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOptRelativeInterpolatedAsync(ChannelOptRelativeAbsolute channelOptRelInterpolate, CancellationToken cancellationToken = default)
        {
            return await SetOptRelativeAbsoluteAsync(channelOptRelInterpolate, OptimizationType.RelativeInterpolated, cancellationToken);
        }

        /// <inheritdoc/>
        public GenericResponse<ChannelOptRelativeAbsolute> GetOptRelativeInterpolated(ChannelOptBase optimization)
        {
            if (optimization.OptimizationType == OptimizationType.RelativeInterpolated && optimization.GetType() == typeof(ChannelOptRelativeAbsolute))
            {
                if (optimization is ChannelOptRelativeAbsolute channelOptRel)
                {
                    return ResponseHelper.ReturnSuccess(channelOptRel);
                }
            }

            return ResponseHelper.ReturnFailedWithMessage<ChannelOptRelativeAbsolute>("Cannot get Relative Interpolated optimization from given data.");
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOptAbsoluteInterpolatedAsync(ChannelOptRelativeAbsolute channelOptAbsInterpolated, CancellationToken cancellationToken = default)
        {
            return await SetOptRelativeAbsoluteAsync(channelOptAbsInterpolated, OptimizationType.AbsoluteInterpolated, cancellationToken);
        }

        /// <inheritdoc/>
        public GenericResponse<ChannelOptRelativeAbsolute> GetOptAbsoluteInterpolated(ChannelOptBase optimization)
        {
            if (optimization.OptimizationType == OptimizationType.AbsoluteInterpolated && optimization.GetType() == typeof(ChannelOptRelativeAbsolute))
            {
                if (optimization is ChannelOptRelativeAbsolute channelOptRel)
                {
                    return ResponseHelper.ReturnSuccess(channelOptRel);
                }
            }

            return ResponseHelper.ReturnFailedWithMessage<ChannelOptRelativeAbsolute>("Cannot get Absolute Interpolated optimization from given data.");
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOptArbitraryAsync(ChannelOptArbitrary channelOptArbitrary, CancellationToken cancellationToken = default)
        {
            return await SetOptArbitraryOrXLRChannel1Async(OptimizationType.Arbitrary, channelOptArbitrary, cancellationToken);
        }

        /// <inheritdoc/>
        public GenericResponse<ChannelOptArbitrary> GetOptArbitrary(ChannelOptBase optimization)
        {
            if (optimization.OptimizationType == OptimizationType.Arbitrary && optimization.GetType() == typeof(ChannelOptArbitrary))
            {
                if (optimization is ChannelOptArbitrary channelOptArb)
                {
                    return ResponseHelper.ReturnSuccess(channelOptArb);
                }
            }

            return ResponseHelper.ReturnFailedWithMessage<ChannelOptArbitrary>("Cannot get Arbitrary optimization from given data.");
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOptXLRChannel1Async(OptimizationTypeXLR optimizationType, ChannelOptArbitrary channelOptArbitrary, CancellationToken cancellationToken = default)
        {
            // The method name says channel 1 but it accepts only XlrChannel.Channel0, and the
            // channel number must match that value.
            if (channelOptArbitrary.Channel != (byte)XlrChannel.Channel0)
            {
                return new BaseResponse()
                {
                    Message = $"Method {MethodInfo.GetCurrentMethod()} is not supported for channel {channelOptArbitrary.Channel}"
                };
            }

            return await SetOptArbitraryOrXLRChannel1Async((OptimizationType)optimizationType, channelOptArbitrary, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelOptBase>> GetOptXLRChannel1Async(byte mappingIdx, CancellationToken cancellationToken = default)
        {
            try
            {
                return await GetOptimizationAsync((byte)XlrChannel.Channel0, mappingIdx, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOptXLRChannel2Async(OptimizationTypeXLR optimizationType, ChannelOptXLR channelOptXLR, CancellationToken cancellationToken = default)
        {
            if (channelOptXLR.Channel != (byte)XlrChannel.Channel1)
            {
                return new BaseResponse()
                {
                    Message = $"Method {MethodInfo.GetCurrentMethod()} is not supported for channel {channelOptXLR.Channel}"
                };
            }

            try
            {
                var args = new byte[12];

                args[0] = channelOptXLR.Mapping;

                // Offset, Amin, Amax, Pmin and Pmax are each sent as 2 little-endian bytes around
                // the single Range byte, 12 bytes in total.
                var offsets = BitConverter.GetBytes(channelOptXLR.Offset);

                args[1] = offsets[0];
                args[2] = offsets[1];

                args[3] = channelOptXLR.Range;

                var amins = BitConverter.GetBytes(channelOptXLR.Amin);
                args[4] = amins[0];
                args[5] = amins[1];

                var amaxs = BitConverter.GetBytes(channelOptXLR.Amax);
                args[6] = amaxs[0];
                args[7] = amaxs[1];

                var pmins = BitConverter.GetBytes(channelOptXLR.Pmin);
                args[8] = pmins[0];
                args[9] = pmins[1];

                var pmaxs = BitConverter.GetBytes(channelOptXLR.Pmax);
                args[10] = pmaxs[0];
                args[11] = pmaxs[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrSetOptimizationCh2, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);

            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelOptXLR>> GetOptXLRChannel2Async(byte mappingIdx, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [mappingIdx];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrGetOptimizationCh2, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag)
                {
                    if (!ResponseHelper.CheckCRC<ChannelOptXLR>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var channelOptXLR = new ChannelOptXLR()
                    {
                        Offset = BitConverter.ToUInt16(response, 4),
                        Range = response[6]

                    };

                    return ResponseHelper.ReturnSuccess(channelOptXLR);
                }

                return ResponseHelper.ReturnFailedWithErrorType<ChannelOptXLR>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOpt3DAsync(ChannelOpt3D channelOpt3D, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[41];

                args[0] = channelOpt3D.Channel;
                args[1] = channelOpt3D.Type;
                args[2] = channelOpt3D.Mapping;
                args[3] = channelOpt3D.InputChannel;
                args[4] = channelOpt3D.Count;

                if (channelOpt3D.Triggers == null || channelOpt3D.DecValues == null)
                {
                    return ResponseHelper.ReturnFailedWithMessage("Parameters Triggers and DecValues missing.");
                }

                // Exactly nine trigger and value pairs are always written, so both arrays must
                // hold at least 9 entries or indexing throws. Triggers occupy 5..22 and values
                // 23..40.
                for (var i = 0; i < 9; i++)
                {
                    var triggers = BitConverter.GetBytes(channelOpt3D.Triggers[i]);

                    args[5 + i * 2] = triggers[0];
                    args[5 + i * 2 + 1] = triggers[1];

                    var decValues = BitConverter.GetBytes(channelOpt3D.DecValues[i]);

                    args[23 + i * 2] = decValues[0];
                    args[23 + i * 2 + 1] = decValues[1];
                }

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetOptimization3D, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelOpt3D>> GetOpt3DAsync(byte channelIdx, byte mappingIdx, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [channelIdx, mappingIdx, 0x00, 0x00, 0x00];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetOptimization3D, args, cancellationToken);

                // The reply must echo both the requested channel and the requested mapping, which
                // guards against a stale reply for another request.
                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetOptimization3D && response[3] == channelIdx && response[5] == mappingIdx)
                {
                    if (!ResponseHelper.CheckCRC<ChannelOpt3D>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var channelOpt3D = new ChannelOpt3D()
                    {
                        Channel = response[3],
                        Type = response[4],
                        Mapping = response[5],
                        InputChannel = response[6],
                        Count = response[7],
                        Triggers = new short[response[7]],
                        DecValues = new short[response[7]],
                    };

                    for (var i = 0; i < channelOpt3D.Count; i++)
                    {
                        channelOpt3D.Triggers[i] = BitConverter.ToInt16(response, 8 + i * 2);
                        // Triggers are read from byte 8 and values from byte 26, so values start
                        // 18 bytes after triggers, nine slots apart. This assumes Count is at most
                        // 9.
                        channelOpt3D.DecValues[i] = BitConverter.ToInt16(response, 26 + i * 2);
                    }
                    return ResponseHelper.ReturnSuccess(channelOpt3D);
                }

                return ResponseHelper.ReturnFailedWithErrorType<ChannelOpt3D>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetMinMaxOutAsync(ChannelModMaxMin channelModMaxMin, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[9];

                args[0] = channelModMaxMin.Channel;
                args[1] = channelModMaxMin.Switch;

                var outMins = BitConverter.GetBytes(channelModMaxMin.OutMin);
                // Byte 2 stays zero; OutMin goes at 3..4 and OutMax at 5..6.
                args[3] = outMins[0];
                args[4] = outMins[1];

                var outMaxs = BitConverter.GetBytes(channelModMaxMin.OutMax);
                args[5] = outMaxs[0];
                args[6] = outMaxs[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetMinMax, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelModMaxMin>> GetMinMaxOutAsync(byte channelIndex, byte switchPos, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [channelIndex, switchPos, 0x00, 0x00, 0x00];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetMinMax, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetMinMax && response[3] == channelIndex)
                {
                    if (!ResponseHelper.CheckCRC<ChannelModMaxMin>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var channelModMaxMin = new ChannelModMaxMin()
                    {
                        Channel = response[3],
                        Switch = response[4],
                        OutMin = BitConverter.ToUInt16(response, 6),
                        OutMax = BitConverter.ToUInt16(response, 8)
                    };

                    return ResponseHelper.ReturnSuccess(channelModMaxMin);
                }

                return ResponseHelper.ReturnFailedWithErrorType<ChannelModMaxMin>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ResetXlrModuleAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ResetXLRModule, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SaveSettingsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SaveSettings, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ForceReadConfigurationAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ForceReadConfig, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ClearBluetoothListAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.RemovePairedDevices, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ResetTuningModuleAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ResetTuning, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetAnalogChannelsToDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetAnalogChannelsToDefault, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetSentChannelsToDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetSentChannelsToDefault, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetFrequencyChannelsToDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetFrequencyChannelsToDefault, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ClearBluetoothBondedListAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ClearBondedDevices, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ushort>> GetCountdownTimer(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetWarmUpTimer, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetWarmUpTimer)
                {
                    if (!ResponseHelper.CheckCRC<ushort>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(BitConverter.ToUInt16(response, 4));
                }

                return ResponseHelper.ReturnFailedWithErrorType<ushort>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SaveTuningWarmUpTimerAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SaveStartingDelay, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SkipTuningWarmUpTimerAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SkipTuningStartingDelay, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetTuningDelayAsync(ushort tuningDelay, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[5];

                var tuningDelayBytes = BitConverter.GetBytes(tuningDelay);

                // Byte 0 is left zero and the delay goes little-endian at bytes 1..2.
                args[1] = tuningDelayBytes[0];
                args[2] = tuningDelayBytes[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetTuningStartingDelay, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ushort>> GetTuningDelayAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetTuningStartingDelay, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == 0x0A && response[2] == (byte)CommandCodes.GetTuningStartingDelay)
                {
                    if (!ResponseHelper.CheckCRC<ushort>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(BitConverter.ToUInt16(response, 4));
                }

                return ResponseHelper.ReturnFailedWithErrorType<ushort>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetTuningConditionsAsync(TuningConditions tuningConditions, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[9];

                args[0] = tuningConditions.Channel;

                var lowerBytes = BitConverter.GetBytes(tuningConditions.Lower);

                args[1] = lowerBytes[0];
                args[2] = lowerBytes[1];

                var higherBytes = BitConverter.GetBytes(tuningConditions.Higher);

                args[3] = higherBytes[0];
                args[4] = higherBytes[1];

                args[5] = tuningConditions.Count;

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetTuningEnableConditions, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<TuningConditions>> GetTuningConditionsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetTuningEnableConditions, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetTuningEnableConditions)
                {
                    if (!ResponseHelper.CheckCRC<TuningConditions>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var tuningConditions = new TuningConditions()
                    {
                        Channel = response[3],
                        Lower = BitConverter.ToUInt16(response, 4),
                        Higher = BitConverter.ToUInt16(response, 6),
                        Count = response[8]
                    };

                    return ResponseHelper.ReturnSuccess(tuningConditions);
                }

                return ResponseHelper.ReturnFailedWithErrorType<TuningConditions>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetTuningChannelConditionAsync(TuningChannelCondition tuningChannelCondition, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[5];

                args[0] = tuningChannelCondition.Channel;

                var lowerBytes = BitConverter.GetBytes(tuningChannelCondition.Lower);

                args[1] = lowerBytes[0];
                args[2] = lowerBytes[1];

                var higherBytes = BitConverter.GetBytes(tuningChannelCondition.Higher);

                args[3] = higherBytes[0];
                args[4] = higherBytes[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetTuningChannelConditions, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<TuningChannelCondition>> GetTuningChannelConditionAsync(byte channelIndex, CancellationToken cancellationToken = default)
        {
            try
            {
                if (channelIndex < 0 || channelIndex > 6)
                {
                    throw new ModuleClientException($"Channel index {channelIndex} not supported");
                }

                byte[] args = [channelIndex];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetTuningChannelConditions, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetTuningChannelConditions && response[3] == channelIndex)
                {
                    if (!ResponseHelper.CheckCRC<TuningChannelCondition>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var tuningChannelCondition = new TuningChannelCondition()
                    {
                        Channel = response[3],
                        Lower = BitConverter.ToUInt16(response, 4),
                        Higher = BitConverter.ToUInt16(response, 6),
                    };

                    return ResponseHelper.ReturnSuccess(tuningChannelCondition);
                }

                return ResponseHelper.ReturnFailedWithErrorType<TuningChannelCondition>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetEngineAlgorithmAsync(EngineAlgorithm engineAlgorithm, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[5];

                args[0] = engineAlgorithm.Channel;

                var lowerBytes = BitConverter.GetBytes(engineAlgorithm.LowerTrigger);

                args[1] = lowerBytes[0];
                args[2] = lowerBytes[1];

                args[3] = engineAlgorithm.Type;

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetEngineType, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<EngineAlgorithm>> GetEngineAlgorithmAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetEngineType, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetEngineType)
                {
                    if (!ResponseHelper.CheckCRC<EngineAlgorithm>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var engineAlgorithm = new EngineAlgorithm()
                    {
                        Channel = response[3],
                        LowerTrigger = BitConverter.ToUInt16(response, 4),
                        Type = response[6]
                    };

                    return ResponseHelper.ReturnSuccess(engineAlgorithm);
                }

                return ResponseHelper.ReturnFailedWithErrorType<EngineAlgorithm>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetEnableConditionsAsync(ChannelEnableCondition channelEnableCondition, CancellationToken cancellationToken = default)
        {
            try
            {
                ushort channels = 0x00;
                var bitMask = 1;

                // Each bool becomes one bit, index 0 at the least significant bit; for example
                // [true, false, true] gives 0x0005. More than 16 entries overflow the ushort.
                foreach (var bitChannel in channelEnableCondition.Channels)
                {
                    channels += (ushort)(bitChannel ? bitMask : 0);

                    bitMask *= 2;
                }

                var channelBytes = BitConverter.GetBytes(channels);

                var args = new byte[5];

                args[0] = channelEnableCondition.Channel;
                args[1] = channelBytes[0];
                args[2] = channelBytes[1];
                // Timer and Counter are sent as 0 or 1.
                args[3] = Convert.ToByte(channelEnableCondition.Timer);
                args[4] = Convert.ToByte(channelEnableCondition.Counter);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetEnableConditions, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<ChannelEnableCondition>> GetEnableConditionsAsync(byte channelIndex, ushort numberOfChannels, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [channelIndex];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetEnableConditions, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetEnableConditions && response[3] == channelIndex)
                {
                    if (!ResponseHelper.CheckCRC<ChannelEnableCondition>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var channelEnableCondition = new ChannelEnableCondition()
                    {
                        Channel = response[3],
                        Channels = [],
                        Timer = Convert.ToBoolean(response[6]),
                        Counter = Convert.ToBoolean(response[7]),
                    };

                    var channelBits = BitConverter.ToUInt16(response, 4);

                    // numberOfChannels decides how many low bits are expanded back into the list;
                    // only bits 0..15 carry data.
                    for (var i = 0; i < numberOfChannels; i++)
                    {
                        var bit = ((channelBits >> i) & 1) == 1;

                        channelEnableCondition.Channels.Add(bit);
                    }

                    return ResponseHelper.ReturnSuccess(channelEnableCondition);
                }

                return ResponseHelper.ReturnFailedWithErrorType<ChannelEnableCondition>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetBypassThresholdAsync(byte bypassIndex, ushort lowerThreshold, ushort higherThreshold, CancellationToken cancellationToken = default)
        {
            try
            {
                // The index is a byte, so only the upper bound matters: 0..3.
                if (bypassIndex < 0 || bypassIndex > 3)
                {
                    return ResponseHelper.ReturnFailedWithMessage("Bypass index is not between 0 and 3.");
                }

                var lowerBytes = BitConverter.GetBytes(lowerThreshold);
                var higherBytes = BitConverter.GetBytes(higherThreshold);

                byte[] args =
                [
                    bypassIndex,
                    lowerBytes[0],
                    lowerBytes[1],
                    higherBytes[0],
                    higherBytes[1]
                ];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetBypassThreshold, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<BypassThreshold>> GetBypassThresholdAsync(byte bypassIndex, CancellationToken cancellationToken = default)
        {
            try
            {
                if (bypassIndex < 0 || bypassIndex > 3)
                {
                    return ResponseHelper.ReturnFailedWithMessage<BypassThreshold>("Bypass index is not between 0 and 3.");
                }

                byte[] args = [bypassIndex];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetBypassThreshold, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetBypassThreshold)
                {
                    if (!ResponseHelper.CheckCRC<BypassThreshold>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var bypassThreshold = new BypassThreshold()
                    {
                        LowerThreshold = BitConverter.ToUInt16(response, 4),
                        HigherThreshold = BitConverter.ToUInt16(response, 6)
                    };

                    return ResponseHelper.ReturnSuccess(bypassThreshold);
                }

                return ResponseHelper.ReturnFailedWithErrorType<BypassThreshold>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<bool>> IsBypassActiveAsync(byte bypassIndex, CancellationToken cancellationToken = default)
        {
            try
            {
                if (bypassIndex < 0 || bypassIndex > 3)
                {
                    return ResponseHelper.ReturnFailedWithMessage<bool>("Bypass index is not between 0 and 3.");
                }

                byte[] args = [bypassIndex];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.IsBypassActive, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.IsBypassActive && response[3] == bypassIndex)
                {
                    if (!ResponseHelper.CheckCRC<bool>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    // Only exactly 0x01 counts as active; other nonzero values read as inactive.
                    return ResponseHelper.ReturnSuccess(response[4] == 0x01);
                }

                return ResponseHelper.ReturnFailedWithErrorType<bool>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<LoggingData>> GetLoggingDataAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetLogData, new byte[1], cancellationToken);

                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetLogData)
                {
                    if (!ResponseHelper.CheckCRC<LoggingData>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var inputs = new List<ushort>();
                    var outputs = new List<ushort>();

                    // Nine channels are read, each taking 4 bytes: input at 4 + 4i and output at 6
                    // + 4i, both little-endian.
                    for (var i = 0; i < 9; i++)
                    {
                        inputs.Add(BitConverter.ToUInt16(response, 4 + i * 4));
                        outputs.Add(BitConverter.ToUInt16(response, 6 + i * 4));
                    }

                    return ResponseHelper.ReturnSuccess(new LoggingData
                    {
                        InputValues = inputs.AsEnumerable(),
                        OutputValues = outputs.AsEnumerable()
                    });
                }

                return ResponseHelper.ReturnFailedWithErrorType<LoggingData>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetNameOfBluetoothPeripheral1Async(string name, CancellationToken cancellationToken = default)
        {
            try
            {
                // The limit counts characters, but the first argument byte sends the UTF-8 byte
                // count.
                if (string.IsNullOrEmpty(name) || name.Length > 10)
                {
                    throw new ArgumentException($"Parameter name must be between 1 and 10 character long.");
                }

                var nameBytes = Encoding.UTF8.GetBytes(name);

                var args = new byte[nameBytes.Length + 1];

                args[0] = (byte)nameBytes.Length;

                Array.Copy(nameBytes, 0, args, 1, nameBytes.Length);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetBluetoothName, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> DisableBluetoothPeripheral1Async(CancellationToken cancellationToken = default)
        {
            try
            {
                // Sending the set-name command with a single zero byte, meaning name length 0,
                // disables the peripheral.
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetBluetoothName, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetNameOfBluetoothPeripheral1Async(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetBluetoothName, new byte[1], cancellationToken);

                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetBluetoothName)
                {
                    if (!ResponseHelper.CheckCRC<string>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var nameBytes = new byte[7];

                    Array.ConstrainedCopy(response, 3, nameBytes, 0, 7);

                    var name = Encoding.UTF8.GetString(nameBytes);
                    var index = name.IndexOf('\0');
                    // index <= 0 covers both a leading NUL and no NUL at all, so a name that fills
                    // all 7 bytes without a terminator comes back empty.
                    if (index <= 0)
                    {
                        name = string.Empty;
                    }
                    else
                    {
                        name = name.Substring(0, index);
                    }

                    return ResponseHelper.ReturnSuccess(name);

                }

                return ResponseHelper.ReturnFailedWithErrorType<string>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetNameOfBluetoothPeripheral2Async(string name, CancellationToken cancellationToken = default)
        {
            try
            {
                if (string.IsNullOrEmpty(name) || name.Length > 10)
                {
                    throw new ArgumentException($"Parameter name must be between 1 and 10 character long.");
                }

                var nameBytes = Encoding.UTF8.GetBytes(name);

                var args = new byte[nameBytes.Length + 1];

                args[0] = (byte)nameBytes.Length;

                Array.Copy(nameBytes, 0, args, 1, nameBytes.Length);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetV2BluetoothName, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> DisableBluetoothPeripheral2Async(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetV2BluetoothName, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetNameOfBluetoothPeripheral2Async(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetV2BluetoothName, new byte[1], cancellationToken);

                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetV2BluetoothName)
                {
                    if (!ResponseHelper.CheckCRC<string>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var nameBytes = new byte[7];

                    Array.ConstrainedCopy(response, 3, nameBytes, 0, 7);

                    var name = Encoding.UTF8.GetString(nameBytes);
                    var index = name.IndexOf('\0');
                    // Same rule as for peripheral 1: no NUL or a leading NUL gives an empty name.
                    if (index <= 0)
                    {
                        name = string.Empty;
                    }
                    else
                    {
                        name = name.Substring(0, index);
                    }

                    return ResponseHelper.ReturnSuccess(name);

                }

                return ResponseHelper.ReturnFailedWithErrorType<string>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetMacAddressOfBluetoothPeripheral1Async(string name, CancellationToken cancellationToken = default)
        {
            try
            {
                // The string must be exactly 17 characters, matching the 17-byte form the getters
                // read.
                if (string.IsNullOrEmpty(name) || name.Length != 17)
                {
                    throw new ArgumentException($"Parameter name must be 17 character long.");
                }

                var nameBytes = Encoding.UTF8.GetBytes(name);

                var args = new byte[nameBytes.Length + 1];

                args[0] = (byte)nameBytes.Length;

                Array.Copy(nameBytes, 0, args, 1, nameBytes.Length);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetBlMacAddress, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetMacAddressOfBluetoothPeripheral1Async(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetBlMacAddress, new byte[1], cancellationToken);


                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetBlMacAddress)
                {
                    if (!ResponseHelper.CheckCRC<string>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var macBytes = new byte[17];

                    Array.ConstrainedCopy(response, 3, macBytes, 0, 17);

                    return ResponseHelper.ReturnSuccess(Encoding.UTF8.GetString(macBytes));
                }

                return ResponseHelper.ReturnFailedWithErrorType<string>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetMacAddressOfBluetoothPeripheral2Async(string name, CancellationToken cancellationToken = default)
        {
            try
            {
                if (string.IsNullOrEmpty(name) || name.Length != 17)
                {
                    throw new ArgumentException($"Parameter name must be 17 character long.");
                }

                var nameBytes = Encoding.UTF8.GetBytes(name);

                var args = new byte[nameBytes.Length + 1];

                args[0] = (byte)nameBytes.Length;

                Array.Copy(nameBytes, 0, args, 1, nameBytes.Length);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetV2BlMacAddress, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetMacAddressOfBluetoothPeripheral2Async(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetV2BlMacAddress, new byte[1], cancellationToken);


                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetV2BlMacAddress)
                {
                    if (!ResponseHelper.CheckCRC<string>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var macBytes = new byte[17];

                    Array.ConstrainedCopy(response, 3, macBytes, 0, 17);

                    return ResponseHelper.ReturnSuccess(Encoding.UTF8.GetString(macBytes));
                }

                return ResponseHelper.ReturnFailedWithErrorType<string>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<IEnumerable<int>>> GetObdPidsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetSupportedObdPids, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetSupportedObdPids)
                {
                    if (!ResponseHelper.CheckCRC<IEnumerable<int>>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(new List<int>()
                    {
                        response[3],
                        response[4],
                        response[5],
                        response[6],
                        response[7],
                        response[8],
                        response[9],
                        response[10],
                        response[11],
                    }.AsEnumerable());
                }

                return ResponseHelper.ReturnFailedWithErrorType<IEnumerable<int>>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<IEnumerable<int>>> GetObdDataAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetObdData, new byte[1], cancellationToken);

                // This reply is not CRC-checked and has no length check; bytes 3..15 are returned
                // as they are.
                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetObdData)
                {
                    return ResponseHelper.ReturnSuccess(new List<int>()
                    {
                        response[3],
                        response[4],
                        response[5],
                        response[6],
                        response[7],
                        response[8],
                        response[9],
                        response[10],
                        response[11],
                        response[12],
                        response[13],
                        response[14],
                        response[15],
                    }.AsEnumerable());
                }

                return ResponseHelper.ReturnFailedWithErrorType<IEnumerable<int>>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<IEnumerable<uint>>> GetObdPendingErrorsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetObdPendingError, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetObdPendingError)
                {
                    if (!ResponseHelper.CheckCRC<IEnumerable<uint>>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var count = response[3];

                    var errors = new List<uint>();

                    for (var i = 0; i < count; i++)
                    {
                        // Each entry is 2 bytes, read little-endian at a 2-byte step.
                        errors.Add(BitConverter.ToUInt16(response, i * 2 + 4));

                    }

                    return ResponseHelper.ReturnSuccess(errors.AsEnumerable());
                }

                return ResponseHelper.ReturnFailedWithErrorType<IEnumerable<uint>>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<IEnumerable<string>>> GetObdConfirmedErrorsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetObdConfirmedError, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetObdConfirmedError)
                {
                    if (!ResponseHelper.CheckCRC<IEnumerable<string>>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var count = response[3];

                    var errors = new List<string>();

                    for (var i = 0; i < count; i++)
                    {
                        var index = i * 2 + 4;

                        // Entries whose 2 bytes would run past the reply are skipped instead of
                        // throwing.
                        if (response.Length >= index + 2)
                        {
                            var firstByte = response[index].ToString("X2");
                            // The high hex digit of the first byte selects the code prefix, and
                            // the remaining three hex digits are appended in order; for example
                            // 0x01 0x23 becomes the prefix for 0 followed by "123".
                            var prefixByte = int.Parse(firstByte[0].ToString(), NumberStyles.HexNumber);
                            var firstCharByte = firstByte[1].ToString();

                            var secondByte = response[index + 1].ToString("X2");
                            var secondCharByte = secondByte[0].ToString();
                            var otherByte = secondByte[1].ToString();
                            var result = ObdHelpers.GetObdPrefixCode(prefixByte) + firstCharByte + secondCharByte + otherByte;

                            errors.Add(result);
                        }
                    }

                    return ResponseHelper.ReturnSuccess(errors.AsEnumerable());
                }

                return ResponseHelper.ReturnFailedWithErrorType<IEnumerable<string>>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ForceCommunicationToPeripheralAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ForceCommunicationToPeripherals, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ForceDisconnectToPeripheralAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ForceDisconnectToPeripherals, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<PeripheralsCommunicationStatus>> GetPeripheralsCommunicationStatusAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetPeripheralStatusConnection, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetPeripheralStatusConnection)
                {
                    if (!ResponseHelper.CheckCRC<PeripheralsCommunicationStatus>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    var commStatus = new PeripheralsCommunicationStatus()
                    {
                        Peripheral1 = response[3] == 0x00 ? CommunicationStatus.Disconnected : CommunicationStatus.Connected,
                        Peripheral2 = response[4] == 0x00 ? CommunicationStatus.Disconnected : CommunicationStatus.Connected
                    };

                    return ResponseHelper.ReturnSuccess(commStatus);
                }

                return ResponseHelper.ReturnFailedWithErrorType<PeripheralsCommunicationStatus>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ForceEraseObdErrorsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ObdClearDtc, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ActivateMaxLearningXlrAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.AcceptMaximumValues, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ActivateMinLearningXlrAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.AcceptMinimumValues, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetAntiTheftModeXlrAsync(bool antiTheftEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                args[0] = (byte)(antiTheftEnabled ? 0x01 : 0x00);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrSetAntiTheft, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<bool>> IsAntiTheftEnabledXlrAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrGetAntiTheftMode, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.XlrGetAntiTheftMode)
                {
                    if (!ResponseHelper.CheckCRC<bool>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3] != 0);
                }

                return ResponseHelper.ReturnFailedWithErrorType<bool>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetLimiterModeXlrAsync(bool limiterEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                args[0] = (byte)(limiterEnabled ? 0x01 : 0x00);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrSetLimiterMode, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<bool>> IsLimiterEnabledXlrAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrGetLimiterMode, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.XlrGetLimiterMode)
                {
                    if (!ResponseHelper.CheckCRC<bool>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3] != 0);
                }

                return ResponseHelper.ReturnFailedWithErrorType<bool>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetValetModeXlrAsync(bool valetEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                args[0] = (byte)(valetEnabled ? 0x01 : 0x00);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrSetValetMode, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<bool>> IsValetEnabledXlrAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrGetValetMode, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.XlrGetValetMode)
                {
                    if (!ResponseHelper.CheckCRC<bool>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3] != 0);
                }

                return ResponseHelper.ReturnFailedWithErrorType<bool>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetXlrSmartFeaturesAsync(bool smartFeaturesEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[1];

                args[0] = (byte)(smartFeaturesEnabled ? 0x01 : 0x00);

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrSetSmartFeatures, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);

            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<bool>> AreXlrSmartFeaturesEnabledAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrGetSmartFeatures, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.XlrGetSmartFeatures)
                {
                    if (!ResponseHelper.CheckCRC<bool>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3] != 0);
                }

                return ResponseHelper.ReturnFailedWithErrorType<bool>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetXlrLimitsValueAsync(byte limitsValue, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [limitsValue];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrSetLimitsValue, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<byte>> GetXlrLimitsValueAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XlrGetLimitsValue, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.XlrGetLimitsValue)
                {
                    if (!ResponseHelper.CheckCRC<byte>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3]);
                }

                return ResponseHelper.ReturnFailedWithErrorType<byte>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetSoftwareVersionAsync(string version, CancellationToken cancellationToken = default)
        {
            try
            {
                return await SetModulePropertyStringAsync(version, (byte)ModuleProperty.SoftwareVersion, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetSoftwareVersionAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                return await GetModulePropertyStringAsync((byte)ModuleProperty.SoftwareVersion, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetSoftwareCreatedDateAsync(byte day, byte month, ushort year, CancellationToken cancellationToken = default)
        {
            try
            {
                // 0x02 is the date slot offset; the year goes little-endian in the last two bytes.
                byte[] args =
                [
                    (byte)ModuleProperty.Date,
                    day,
                    month,
                    BitConverter.GetBytes(year)[0],
                    BitConverter.GetBytes(year)[1]
                ];

                return await SetModulePropertyAsync(args, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<DateTime>> GetSoftwareCreatedDateAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await GetModulePropertyAsync((byte)ModuleProperty.Date, cancellationToken);

                if (response.Message == ErrorMessages.Success)
                {
                    // The raw reply still carries its 4-byte header, so day, month and year start
                    // at byte 4, mirroring the set order: offset, day, month, year little-endian.
                    var bytes = response.Data.ToArray();
                    var day = Convert.ToInt32(bytes[4]);
                    var month = Convert.ToInt32(bytes[5]);
                    var year = BitConverter.ToUInt16(new byte[] { bytes[6], bytes[7] }, 0);
                    // An invalid stored date, such as month 0, makes the DateTime constructor
                    // throw, and that is wrapped in ModuleClientException.
                    return ResponseHelper.ReturnSuccess(new DateTime(year, month, day));
                }

                return ResponseHelper.ReturnFailedWithMessage<DateTime>(response.Message);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public Task<GenericResponse<string>> GetSoftwareNameAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // This reads the same 0x04 slot as GetSoftwareVersionAsync. The try only covers
                // the synchronous start; a failure inside the returned task is not wrapped here.
                return GetModulePropertyStringAsync((byte)ModuleProperty.SoftwareVersion, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetSoftwareCreatorAsync(string creator, CancellationToken cancellationToken = default)
        {
            try
            {
                return await SetModulePropertyStringAsync(creator, (byte)ModuleProperty.Creator, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetSoftwareCreatorAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                return await GetModulePropertyStringAsync((byte)ModuleProperty.Creator, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetSoftwareGlobalCommentAsync(string comment, CancellationToken cancellationToken = default)
        {
            try
            {
                if (comment.Length > 6 * 40)
                {
                    return ResponseHelper.ReturnFailedWithMessage("Comment must not be longer than 240 characters.");
                }

                // The comment is split into six slots of 39 characters each, so only 234
                // characters can actually be stored, even though the guard above allows up to 240.
                // For example, 100 characters become 39 + 39 + 22, and slots 3..5 are sent as
                // empty strings, which clears them.
                var length = 39;

                var response = string.Empty;

                var offset = 0;

                for (var i = 0; i < 6; i++)
                {
                    offset = i * length;

                    // When the length equals the offset exactly, none of the first three branches
                    // match and the final else sends an empty string, which clears that slot.
                    if (comment.Length < offset)
                    {
                        response = string.Empty;
                    }
                    else if (comment.Length > offset && comment.Length > offset + length)
                    {
                        response = comment.Substring(i * 39, 39);
                    }
                    else if (comment.Length > offset && comment.Length <= offset + length)
                    {
                        response = comment.Substring(i * 39, comment.Length - i * length);
                    }
                    else
                    {
                        response = string.Empty;
                    }

                    // Every slot is written, including empty ones, so shorter comments overwrite
                    // older text. This call passes no cancellation token.
                    var res = await SetModulePropertyStringAsync(response, (byte)(ModuleProperty.GlobalComment + i));

                    if (res.Message != ErrorMessages.Success)
                    {
                        // Stops at the first slot that fails; slots written before it keep their
                        // new text.
                        return res;
                    }
                }

                return ResponseHelper.ReturnSuccess();
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetSoftwareGlobalCommentAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var result = string.Empty;

                // The six parts are read in slot order and concatenated. Any failure discards the
                // parts already read.
                for (var i = 0; i < 6; i++)
                {
                    var index = (byte)(ModuleProperty.GlobalComment + i);

                    var response = await GetModulePropertyStringAsync(index, cancellationToken);

                    if (response.Message == ErrorMessages.Success)
                    {
                        result += response.Data;
                    }
                    else
                    {
                        return ResponseHelper.ReturnFailedWithMessage<string>(response.Message);
                    }
                }

                return ResponseHelper.ReturnSuccess(result);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetSoftwareChannelConnectionAsync(byte channelIndex, string connection, CancellationToken cancellationToken = default)
        {
            try
            {
                // The slot number is 16 + channelIndex, wrapping at 256 because of the byte cast.
                return await SetModulePropertyStringAsync(connection, (byte)(ModuleProperty.ChannelConnection + channelIndex), cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetSoftwareChannelConnectionAsync(byte channelIndex, CancellationToken cancellationToken = default)
        {
            try
            {
                return await GetModulePropertyStringAsync((byte)(ModuleProperty.ChannelConnection + channelIndex), cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetSoftwareChannelCommentAsync(byte channelIndex, string comment, CancellationToken cancellationToken = default)
        {
            try
            {
                // Channel comments use slot 32 + channelIndex.
                return await SetModulePropertyStringAsync(comment, (byte)(ModuleProperty.ChannelComment + channelIndex), cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<string>> GetSoftwareChannelCommentAsync(byte channelIndex, CancellationToken cancellationToken = default)
        {
            try
            {
                return await GetModulePropertyStringAsync((byte)(ModuleProperty.ChannelComment + channelIndex), cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetCoolantThresholdValueAsync(byte thresholdValue, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [thresholdValue];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetCoolantBatteryThreshold, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<byte>> GetCoolantThresholdValueAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetCoolantBatteryThreshold, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetCoolantBatteryThreshold)
                {
                    if (!ResponseHelper.CheckCRC<byte>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3]);
                }

                return ResponseHelper.ReturnFailedWithErrorType<byte>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetOilThresholdValueAsync(byte thresholdValue, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [thresholdValue];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetOilThreshold, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<byte>> GetOilThresholdValueAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetOilThreshold, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetOilThreshold)
                {
                    if (!ResponseHelper.CheckCRC<byte>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3]);
                }

                return ResponseHelper.ReturnFailedWithErrorType<byte>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SaveSmartConfigurationAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SaveSmartConfig, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }

        }

        /// <inheritdoc/>
        public async Task<BaseResponse> ForceReadSmartConfigurationAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.ForceReadSmartConfiguration, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }

        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SyncTimeAsync(DateTime time, CancellationToken cancellationToken = default)
        {
            // Only the time of day is sent; the date part is dropped.
            return await SyncTimeAsync((byte)time.Hour, (byte)time.Minute, (byte)time.Second, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SyncTimeAsync(byte hour, byte minute, byte second, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [hour, minute, second];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.TimeSynchronization, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<bool>> IsSystemOverheatedAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.IsSystemOverHeated, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.IsSystemOverHeated)
                {
                    if (!ResponseHelper.CheckCRC<bool>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    // Only exactly 0x01 counts as overheated.
                    return ResponseHelper.ReturnSuccess(response[3] == 0x01);
                }

                return ResponseHelper.ReturnFailedWithErrorType<bool>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<BaseResponse> SetIgnoredErrorsNumberAsync(byte ignoredErrorsNumber, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [ignoredErrorsNumber];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetNumberOfIgnoredErrors, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        /// <inheritdoc/>
        public async Task<GenericResponse<byte>> GetIgnoredErrorsNumberAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetNumberOfIgnoredErrors, new byte[1], cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetNumberOfIgnoredErrors)
                {
                    if (!ResponseHelper.CheckCRC<byte>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response[3]);
                }

                return ResponseHelper.ReturnFailedWithErrorType<byte>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        #region Helper methods

        private int GetCrsType(byte hwVerMajor, byte crs00, byte crs01)
        {
            // Before hardware major version 3 the CRS type is the single byte crs00; from version
            // 3 on it is a little-endian 16-bit value, for example crs00 0x34 and crs01 0x12 give
            // 0x1234.
            if (hwVerMajor < 0x03)
            {
                return crs00;
            }
            else
            {
                return BitConverter.ToUInt16(new byte[2] { crs00, crs01 }, 0);
            }
        }

        private async Task<GenericResponse<byte[]>> GetConfigChannelAsync(ushort channelIndex, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [(byte)channelIndex];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetReadingRequest, args, cancellationToken);

                if (response[0] == AadaModuleConstants.DataStartTag)
                {
                    if (!ResponseHelper.CheckCRC<byte[]>(response, out var failResponse))
                    {
                        return failResponse;
                    }

                    return ResponseHelper.ReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType<byte[]>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        private async Task<BaseResponse> SetOptRelativeAbsoluteAsync(ChannelOptRelativeAbsolute channelOptRelative, OptimizationType optimizationType, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[37];

                args[0] = channelOptRelative.Channel;
                args[1] = (byte)optimizationType;
                args[2] = channelOptRelative.Mapping;
                // Byte 3 is left zero. Triggers start at byte 5 and decimal values at byte 21, so
                // 8 pairs fit: 5 + 8*2 = 21 and 21 + 8*2 = 37, the buffer size. A Count above 8
                // runs past the array and throws.
                args[4] = channelOptRelative.Count;

                for (var i = 0; i < channelOptRelative.Count; i++)
                {
                    // Uses >= rather than >, so i == Length passes. ElementAtOrDefault then yields
                    // 0 for that index, and 0 is what gets written.
                    if (channelOptRelative.Triggers.Length >= i)
                    {
                        var triggers = BitConverter.GetBytes(channelOptRelative.Triggers.ElementAtOrDefault(i));

                        args[5 + i * 2] = triggers[0];
                        args[5 + i * 2 + 1] = triggers[1];
                    }

                    if (channelOptRelative.DecValues.Length >= i)
                    {
                        var decValues = BitConverter.GetBytes(channelOptRelative.DecValues.ElementAtOrDefault(i));

                        args[21 + i * 2] = decValues[0];
                        args[21 + i * 2 + 1] = decValues[1];
                    }
                }

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XChannelOptimization, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);

            }
        }

        private async Task<BaseResponse> SetOptArbitraryOrXLRChannel1Async(OptimizationType optimizationType, ChannelOptArbitrary channelOptArbitrary, CancellationToken cancellationToken = default)
        {
            try
            {
                var args = new byte[41];

                args[0] = channelOptArbitrary.Channel;
                args[1] = (byte)optimizationType;
                args[2] = channelOptArbitrary.Mapping;
                args[4] = channelOptArbitrary.Count;

                for (var i = 0; i < channelOptArbitrary.Count; i++)
                {
                    if (channelOptArbitrary.Xs.Length >= i)
                    {
                        var triggers = BitConverter.GetBytes(channelOptArbitrary.Xs.ElementAtOrDefault(i));

                        // X and Y are interleaved per point in 4-byte steps: X at 5 + 4i and Y at
                        // 7 + 4i. Nine points fill bytes 5..40 of the 41-byte buffer, and a tenth
                        // would overflow.
                        args[5 + i * 4] = triggers[0];
                        args[5 + i * 4 + 1] = triggers[1];
                    }

                    if (channelOptArbitrary.Ys.Length >= i)
                    {
                        var decValues = BitConverter.GetBytes(channelOptArbitrary.Ys.ElementAtOrDefault(i));

                        args[7 + i * 4] = decValues[0];
                        args[7 + i * 4 + 1] = decValues[1];
                    }
                }

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.XChannelOptimization, args, cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        private static short[] ExtractEmbeddedData(byte[] data, int start, int count)
        {
            // Reads count little-endian int16 values starting at start. A count reaching past the
            // reply throws ArgumentOutOfRange.
            return Enumerable.Range(0, count).Select(t => BitConverter.ToInt16(data, start + t * 2)).ToArray();
        }

        private async Task<BaseResponse> SetModulePropertyAsync(IEnumerable<byte> sendData, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.SetModuleProperty, sendData.ToArray(), cancellationToken);

                if (response.Length == AadaModuleConstants.SeAndSwhResponseLength && response[0] == AadaModuleConstants.DataStartTag && response[1] == AadaModuleConstants.CommandLenghtTag && response[2] == AadaModuleConstants.SuccessTag && response[3] == AadaModuleConstants.CrcFirstByteTag)
                {
                    return ResponseHelper.CheckCRCAndReturnSuccess(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        private async Task<GenericResponse<IEnumerable<byte>>> GetModulePropertyAsync(byte offset, CancellationToken cancellationToken = default)
        {
            try
            {
                byte[] args = [offset];

                var response = await _commManager.SendCommandAndGetResponseAsync((int)CommandCodes.GetModuleProperty, args, cancellationToken);

                // This property read checks only the start tag, the command echo and the offset
                // echo. It never checks the CRC, and it returns the whole raw reply including the
                // header, so callers index the payload from byte 4.
                if (response[0] == AadaModuleConstants.DataStartTag && response[2] == (byte)CommandCodes.GetModuleProperty && response[3] == offset)
                {
                    return ResponseHelper.ReturnSuccess<IEnumerable<byte>>(response);
                }

                return ResponseHelper.ReturnFailedWithErrorType<IEnumerable<byte>>(response);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        private async Task<BaseResponse> SetModulePropertyStringAsync(string dataString, byte offset, CancellationToken cancellationToken = default)
        {
            try
            {
                // The limit counts UTF-16 characters, not encoded bytes, so a 39-character string
                // with multi-byte characters produces more than 39 payload bytes.
                if (dataString.Length > 39)
                {
                    return ResponseHelper.ReturnFailedWithMessage("Data string must not be longer than 39 characters.");
                }

                var dataStringBytes = Encoding.UTF8.GetBytes(dataString);

                var args = new byte[dataStringBytes.Length + 1];

                // The first argument byte selects the property slot: 0x02 date, 0x03 creator, 0x04
                // version, 16+n channel connection, 32+n channel comment, 48..53 global comment
                // parts.
                args[0] = offset;

                Array.ConstrainedCopy(dataStringBytes, 0, args, 1, dataStringBytes.Length);

                return await SetModulePropertyAsync(args, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        private async Task<GenericResponse<string>> GetModulePropertyStringAsync(byte offset, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await GetModulePropertyAsync(offset, cancellationToken);

                if (response.Message == ErrorMessages.Success)
                {
                    var responseBytes = response.Data.ToArray();

                    // Byte 1 of the reply is taken as the reply length; it sets both the buffer
                    // size and, minus the 4 header bytes, how many string bytes are copied.
                    var length = Convert.ToInt32(responseBytes[1]);

                    // The length is capped at the reply size, so the copy never reads past the
                    // reply however large the reply claims to be.
                    if (length > responseBytes.Length)
                    {
                        length = responseBytes.Length;
                    }

                    var stringBytes = new byte[length];

                    // Copies length - 4 bytes from offset 4 into a buffer of length bytes, so the
                    // last 4 bytes of stringBytes stay zero. A length byte larger than the reply
                    // is capped to the reply size. A length below 4
                    // makes the count negative and ConstrainedCopy throws, which surfaces as
                    // ModuleClientException.
                    Array.ConstrainedCopy(responseBytes, 4, stringBytes, 0, length - 4);

                    var stringResponse = Encoding.UTF8.GetString(stringBytes);

                    // The module pads strings with NUL bytes; everything from the first NUL on is
                    // dropped, and a leading NUL yields an empty string.
                    var index = stringResponse.IndexOf('\0');

                    if (index == 0)
                    {
                        return ResponseHelper.ReturnSuccess<string>(string.Empty);
                    }
                    else if (index > 0)
                    {
                        stringResponse = stringResponse.Substring(0, index);
                    }

                    return ResponseHelper.ReturnSuccess(stringResponse);
                }
                else
                {
                    return ResponseHelper.ReturnFailedWithErrorType<string>(response.Data.ToArray());
                }
            }
            catch (Exception ex)
            {
                throw new ModuleClientException($"Exception calling: {MethodInfo.GetCurrentMethod()}", ex);
            }
        }

        #endregion
        #endregion
        #endregion
    }
}
