/*
 * Declares the commands a caller can send to a module. Each asynchronous member carries a
 * CommandMapping attribute holding its command code as a hexadecimal string, and its XML summary
 * repeats that code. Members that only trigger an action or write a value return a BaseResponse.
 * Reads return a GenericResponse that wraps a typed payload, from plain values such as byte,
 * ushort or string up to model types such as ChannelConfig, TuningConditions or LoggingData. Every
 * asynchronous member takes an optional CancellationToken that defaults to none. Six synchronous
 * members without a code sit beside the optimization commands; each takes a ChannelOptBase and
 * returns a response typed for one optimization shape.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.ModuleApi.Common.Models;

namespace TorlaNor.ModuleApi.Common.Abstraction
{
    /// <summary>
    /// A command code does not single out a member. 0x02 tags both SetFrequencyAsync and
    /// GetFrequencyAsync, and 0x21 tags both channel config reads. 0x22 tags every SetOpt write
    /// except SetOpt3DAsync and SetOptXLRChannel2Async. 0x52 and 0x54 each tag a name setter and a
    /// disable call, 0x70 and 0x71 tag all the software metadata writes and reads, and 0x86 tags
    /// both SyncTimeAsync overloads. Within this interface, members are told apart by name and
    /// signature. A write and its read often sit on neighbouring codes, the read one higher, as
    /// with 0x40 and 0x41, but 0x0D reads what 0x0E writes.
    /// </summary>
    public interface ITorlaNorModuleApi
    {
        /// <summary>
        /// 0x00
        /// </summary>
        [CommandMapping("0x00")]
        Task<GenericResponse<FirmwareVersionResponse>> GetFirmwareVersionAsync(
            bool getSerialNumber = true,
            bool getFirmwaretype = true,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x01
        /// </summary>
        [CommandMapping("0x01")]
        Task<BaseResponse> JumpToBootLoaderAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x02
        /// </summary>
        [CommandMapping("0x02")]
        Task<BaseResponse> SetFrequencyAsync(int frequency, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x02
        /// </summary>
        [CommandMapping("0x02")]
        Task<GenericResponse<int?>> GetFrequencyAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x04
        /// </summary>
        [CommandMapping("0x04")]
        Task<BaseResponse> SetTuningBypassAsync(bool bypassEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x05
        /// </summary>
        [CommandMapping("0x05")]
        Task<GenericResponse<bool>> IsTuningBypassActiveAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x06
        /// </summary>
        [CommandMapping("0x06")]
        Task<GenericResponse<long?>> GetFirmwareSerialNumberAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x07
        /// </summary>
        [CommandMapping("0x07")]
        Task<GenericResponse<string>> GetBluetoothMacAddressAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x08
        /// </summary>
        [CommandMapping("0x08")]
        Task<GenericResponse<long?>> GetProductionIdNumberAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x09
        /// </summary>
        [CommandMapping("0x09")]
        Task<BaseResponse> SetSerialNumberAsync(long serialNumber, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x0A
        /// </summary>
        [CommandMapping("0x0A")]
        Task<BaseResponse> SetHardwareBypassAsync(BypassMode mode, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x0B
        /// </summary>
        [CommandMapping("0x0B")]
        Task<BaseResponse> SetDiagnosticHardwareBypassAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x0C
        /// </summary>
        [CommandMapping("0x0C")]
        Task<GenericResponse<char?>> GetFirmwareTypeAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x0D
        /// </summary>
        [CommandMapping("0x0D")]
        Task<GenericResponse<VariantCoding>> GetVariantCodingAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x0E
        /// </summary>
        [CommandMapping("0x0E")]
        Task<BaseResponse> SetVariantCodingAsync(VariantCoding variantCoding, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x0F
        /// </summary>
        [CommandMapping("0x0F")]
        Task<BaseResponse> ResetVariantCodingAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x10
        /// </summary>
        [CommandMapping("0x10")]
        Task<GenericResponse<byte>> GetMicroControllerTemperatureAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x11
        /// </summary>
        [CommandMapping("0x11")]
        Task<GenericResponse<ChannelValue>> GetChannelValuesAsync(byte channelIdx, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x13
        /// </summary>
        [CommandMapping("0x13")]
        Task<GenericResponse<byte>> GetMappingAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x14
        /// </summary>
        [CommandMapping("0x14")]
        Task<BaseResponse> SetMappingAsync(byte mappingIdx, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x15
        /// </summary>
        [CommandMapping("0x15")]
        Task<GenericResponse<Tuple<byte, ushort>>> GetSupplyVoltageAsync(byte vcc, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x20
        /// </summary>
        [CommandMapping("0x20")]
        Task<BaseResponse> SetChannelConfigAsync(ChannelConfig configChannel, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x21
        /// </summary>
        [CommandMapping("0x21")]
        Task<GenericResponse<ChannelConfig>> GetChannelConfigTuningAsync(ushort channelIndex, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x21
        /// </summary>
        [CommandMapping("0x21")]
        Task<GenericResponse<ChannelConfig>> GetChannelConfigXlrAsync(ushort channelIndex, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x22
        /// </summary>
        [CommandMapping("0x22")]
        Task<BaseResponse> SetOptNeutralAsync(ChannelOptBase channelOptNeutral, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x23
        /// </summary>
        [CommandMapping("0x23")]
        Task<GenericResponse<ChannelOptBase>> GetOptimizationAsync(byte channelIdx, byte mappingIdx, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike its neighbours, this member is synchronous and carries no CommandMapping and no
        /// CancellationToken. Its input is an optimization that has already been obtained, such as
        /// the ChannelOptBase returned by GetOptimizationAsync (0x23) or GetOptXLRChannel1Async, so
        /// that read comes first and its result is passed in here. The result type is
        /// ChannelOptBase, the same type SetOptNeutralAsync takes, so a neutral optimization got
        /// this way has the shape the 0x22 write accepts.
        /// </summary>
        GenericResponse<ChannelOptBase> GetOptNeutral(ChannelOptBase optimization);

        /// <summary>
        /// 0x22
        /// </summary>
        [CommandMapping("0x22")]
        Task<BaseResponse> SetOptRelativeAsync(ChannelOptRelativeAbsolute channelOptRelative, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the same ChannelOptBase input as GetOptNeutral and returns
        /// ChannelOptRelativeAbsolute, the parameter type of SetOptRelativeAsync. The same type
        /// also serves the absolute variant and both interpolated variants. The type alone
        /// therefore does not show which kind an instance holds; only the getter that produced it
        /// does, so a caller has to track that choice.
        /// </summary>
        GenericResponse<ChannelOptRelativeAbsolute> GetOptRelative(ChannelOptBase optimization);

        /// <summary>
        /// 0x22
        /// </summary>
        [CommandMapping("0x22")]
        Task<BaseResponse> SetOptAbsoluteAsync(ChannelOptRelativeAbsolute channelOptAbsolute, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns ChannelOptRelativeAbsolute, the type SetOptAbsoluteAsync takes.
        /// SetOptRelativeAsync and both interpolated setters declare the same parameter type, so
        /// the compiler accepts a value from this getter in any of the four 0x22 writes. Keeping a
        /// value on its own path, absolute here to absolute there, is up to the caller.
        /// </summary>
        GenericResponse<ChannelOptRelativeAbsolute> GetOptAbsolute(ChannelOptBase optimization);

        /// <summary>
        /// 0x22
        /// </summary>
        [CommandMapping("0x22")]
        Task<BaseResponse> SetOptRelativeInterpolatedAsync(ChannelOptRelativeAbsolute channelOptRelInterpolate, CancellationToken cancellationToken = default);

        /// <summary>
        /// The interpolated counterpart of GetOptRelative. It returns ChannelOptRelativeAbsolute,
        /// the type SetOptRelativeInterpolatedAsync takes, and like the other members in this group
        /// it works on a ChannelOptBase already read with 0x23 rather than sending a command of its
        /// own. Its setter is mapped to 0x22 like the plain relative and absolute setters, so the
        /// write code does not tell an interpolated value from a non-interpolated one.
        /// </summary>
        GenericResponse<ChannelOptRelativeAbsolute> GetOptRelativeInterpolated(ChannelOptBase optimization);

        /// <summary>
        /// 0x22
        /// </summary>
        [CommandMapping("0x22")]
        Task<BaseResponse> SetOptAbsoluteInterpolatedAsync(ChannelOptRelativeAbsolute channelOptAbsInterpolated, CancellationToken cancellationToken = default);

        /// <summary>
        /// The last of the four getters returning ChannelOptRelativeAbsolute. It pairs with
        /// SetOptAbsoluteInterpolatedAsync, which is also mapped to 0x22. Given the same
        /// ChannelOptBase, this getter and GetOptRelativeInterpolated return the same declared
        /// type, so which variant is meant rests only on which of the two is called.
        /// </summary>
        GenericResponse<ChannelOptRelativeAbsolute> GetOptAbsoluteInterpolated(ChannelOptBase optimization);

        /// <summary>
        /// 0x22
        /// </summary>
        [CommandMapping("0x22")]
        Task<BaseResponse> SetOptArbitraryAsync(ChannelOptArbitrary channelOptArbitrary, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns ChannelOptArbitrary, the type SetOptArbitraryAsync takes. SetOptXLRChannel1Async
        /// takes the same type together with an OptimizationTypeXLR, so a value from this getter
        /// can be passed to either 0x22 write. XLR channel 2 uses ChannelOptXLR instead, through
        /// 0x28 and 0x29, so results from this getter do not match SetOptXLRChannel2Async.
        /// </summary>
        GenericResponse<ChannelOptArbitrary> GetOptArbitrary(ChannelOptBase optimization);

        /// <summary>
        /// 0x22
        /// </summary>
        [CommandMapping("0x22")]
        Task<BaseResponse> SetOptXLRChannel1Async(OptimizationTypeXLR optimizationType, ChannelOptArbitrary channelOptArbitrary, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x23
        /// </summary>
        [CommandMapping("0x23")]
        Task<GenericResponse<ChannelOptBase>> GetOptXLRChannel1Async(byte mappingIdx, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x28
        /// </summary>
        [CommandMapping("0x28")]
        Task<BaseResponse> SetOptXLRChannel2Async(OptimizationTypeXLR optimizationType, ChannelOptXLR channelOptXLR, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x29
        /// </summary>
        [CommandMapping("0x29")]
        Task<GenericResponse<ChannelOptXLR>> GetOptXLRChannel2Async(byte mappingIdx, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x24
        /// </summary>
        [CommandMapping("0x24")]
        Task<BaseResponse> SetOpt3DAsync(ChannelOpt3D channelOpt3D, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x25
        /// </summary>
        [CommandMapping("0x25")]
        Task<GenericResponse<ChannelOpt3D>> GetOpt3DAsync(byte channelIdx, byte mappingIdx, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x26
        /// </summary>
        [CommandMapping("0x26")]
        Task<BaseResponse> SetMinMaxOutAsync(ChannelModMaxMin channelModMaxMin, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x27
        /// </summary>
        [CommandMapping("0x27")]
        Task<GenericResponse<ChannelModMaxMin>> GetMinMaxOutAsync(byte channelIndex, byte switchPos, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x30
        /// </summary>
        [CommandMapping("0x30")]
        Task<BaseResponse> ResetXlrModuleAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x31
        /// </summary>
        [CommandMapping("0x31")]
        Task<BaseResponse> SaveSettingsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x32
        /// </summary>
        [CommandMapping("0x32")]
        Task<BaseResponse> ForceReadConfigurationAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x33
        /// </summary>
        [CommandMapping("0x33")]
        Task<BaseResponse> ClearBluetoothListAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x34
        /// </summary>
        [CommandMapping("0x34")]
        Task<BaseResponse> ResetTuningModuleAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x35
        /// </summary>
        [CommandMapping("0x35")]
        Task<BaseResponse> SetAnalogChannelsToDefaultAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x36
        /// </summary>
        [CommandMapping("0x36")]
        Task<BaseResponse> SetSentChannelsToDefaultAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x37
        /// </summary>
        [CommandMapping("0x37")]
        Task<BaseResponse> SetFrequencyChannelsToDefaultAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x38
        /// </summary>
        [CommandMapping("0x38")]
        Task<BaseResponse> ClearBluetoothBondedListAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x3D
        /// </summary>
        [CommandMapping("0x3D")]
        Task<GenericResponse<ushort>> GetCountdownTimer(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x3E
        /// </summary>
        [CommandMapping("0x3E")]
        Task<BaseResponse> SaveTuningWarmUpTimerAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x3F
        /// </summary>
        [CommandMapping("0x3F")]
        Task<BaseResponse> SkipTuningWarmUpTimerAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x40
        /// </summary>
        [CommandMapping("0x40")]
        Task<BaseResponse> SetTuningDelayAsync(ushort tuningDelay, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x41
        /// </summary>
        [CommandMapping("0x41")]
        Task<GenericResponse<ushort>> GetTuningDelayAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x42
        /// </summary>
        [CommandMapping("0x42")]
        Task<BaseResponse> SetTuningConditionsAsync(TuningConditions tuningConditions, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x43
        /// </summary>
        [CommandMapping("0x43")]
        Task<GenericResponse<TuningConditions>> GetTuningConditionsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x44
        /// </summary>
        [CommandMapping("0x44")]
        Task<BaseResponse> SetTuningChannelConditionAsync(TuningChannelCondition tuningChannelCondition, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x45
        /// </summary>
        [CommandMapping("0x45")]
        Task<GenericResponse<TuningChannelCondition>> GetTuningChannelConditionAsync(byte channelIndex, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x46
        /// </summary>
        [CommandMapping("0x46")]
        Task<BaseResponse> SetEngineAlgorithmAsync(EngineAlgorithm engineAlgorithm, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x47
        /// </summary>
        [CommandMapping("0x47")]
        Task<GenericResponse<EngineAlgorithm>> GetEngineAlgorithmAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x48
        /// </summary>
        [CommandMapping("0x48")]
        Task<BaseResponse> SetEnableConditionsAsync(ChannelEnableCondition channelEnableCondition, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x49
        /// </summary>
        [CommandMapping("0x49")]
        Task<GenericResponse<ChannelEnableCondition>> GetEnableConditionsAsync(byte channelIndex, ushort numberOfChannels, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x4C
        /// </summary>
        [CommandMapping("0x4C")]
        Task<BaseResponse> SetBypassThresholdAsync(byte bypassIndex, ushort lowerThreshold, ushort higherThreshold, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x4D
        /// </summary>
        [CommandMapping("0x4D")]
        Task<GenericResponse<BypassThreshold>> GetBypassThresholdAsync(byte bypassIndex, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x4E
        /// </summary>
        [CommandMapping("0x4E")]
        Task<GenericResponse<bool>> IsBypassActiveAsync(byte bypassIndex, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x51
        /// </summary>
        [CommandMapping("0x51")]
        Task<GenericResponse<LoggingData>> GetLoggingDataAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x52
        /// </summary>
        [CommandMapping("0x52")]
        Task<BaseResponse> SetNameOfBluetoothPeripheral1Async(string name, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x52
        /// </summary>
        [CommandMapping("0x52")]
        Task<BaseResponse> DisableBluetoothPeripheral1Async(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x53
        /// </summary>
        [CommandMapping("0x53")]
        Task<GenericResponse<string>> GetNameOfBluetoothPeripheral1Async(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x54
        /// </summary>
        [CommandMapping("0x54")]
        Task<BaseResponse> SetNameOfBluetoothPeripheral2Async(string name, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x54
        /// </summary>
        [CommandMapping("0x54")]
        Task<BaseResponse> DisableBluetoothPeripheral2Async(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x55
        /// </summary>
        [CommandMapping("0x55")]
        Task<GenericResponse<string>> GetNameOfBluetoothPeripheral2Async(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x56
        /// </summary>
        [CommandMapping("0x56")]
        Task<BaseResponse> SetMacAddressOfBluetoothPeripheral1Async(string name, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x57
        /// </summary>
        [CommandMapping("0x57")]
        Task<GenericResponse<string>> GetMacAddressOfBluetoothPeripheral1Async(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x58
        /// </summary>
        [CommandMapping("0x58")]
        Task<BaseResponse> SetMacAddressOfBluetoothPeripheral2Async(string name, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x59
        /// </summary>
        [CommandMapping("0x59")]
        Task<GenericResponse<string>> GetMacAddressOfBluetoothPeripheral2Async(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x5A
        /// </summary>
        [CommandMapping("0x5A")]
        Task<GenericResponse<IEnumerable<int>>> GetObdPidsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x5B
        /// </summary>
        [CommandMapping("0x5B")]
        Task<GenericResponse<IEnumerable<int>>> GetObdDataAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x5C
        /// </summary>
        [CommandMapping("0x5C")]
        Task<GenericResponse<IEnumerable<uint>>> GetObdPendingErrorsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x5D
        /// </summary>
        [CommandMapping("0x5D")]
        Task<GenericResponse<IEnumerable<string>>> GetObdConfirmedErrorsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x5E
        /// </summary>
        [CommandMapping("0x5E")]
        Task<BaseResponse> ForceCommunicationToPeripheralAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x5F
        /// </summary>
        [CommandMapping("0x5F")]
        Task<BaseResponse> ForceDisconnectToPeripheralAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x61
        /// </summary>
        [CommandMapping("0x61")]
        Task<GenericResponse<PeripheralsCommunicationStatus>> GetPeripheralsCommunicationStatusAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x62
        /// </summary>
        [CommandMapping("0x62")]
        Task<BaseResponse> ForceEraseObdErrorsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x63
        /// </summary>
        [CommandMapping("0x63")]
        Task<BaseResponse> ActivateMaxLearningXlrAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x64
        /// </summary>
        [CommandMapping("0x64")]
        Task<BaseResponse> ActivateMinLearningXlrAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x65
        /// </summary>
        [CommandMapping("0x65")]
        Task<BaseResponse> SetAntiTheftModeXlrAsync(bool antiTheftEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x66
        /// </summary>
        [CommandMapping("0x66")]
        Task<GenericResponse<bool>> IsAntiTheftEnabledXlrAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x67
        /// </summary>
        [CommandMapping("0x67")]
        Task<BaseResponse> SetLimiterModeXlrAsync(bool limiterEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x68
        /// </summary>
        [CommandMapping("0x68")]
        Task<GenericResponse<bool>> IsLimiterEnabledXlrAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x69
        /// </summary>
        [CommandMapping("0x69")]
        Task<BaseResponse> SetValetModeXlrAsync(bool valetEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x6A
        /// </summary>
        [CommandMapping("0x6A")]
        Task<GenericResponse<bool>> IsValetEnabledXlrAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x6B
        /// </summary>
        [CommandMapping("0x6B")]
        Task<BaseResponse> SetXlrSmartFeaturesAsync(bool smartFeaturesEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x6C
        /// </summary>
        [CommandMapping("0x6C")]
        Task<GenericResponse<bool>> AreXlrSmartFeaturesEnabledAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x6D
        /// </summary>
        [CommandMapping("0x6D")]
        Task<BaseResponse> SetXlrLimitsValueAsync(byte limitsValue, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x6E
        /// </summary>
        [CommandMapping("0x6E")]
        Task<GenericResponse<byte>> GetXlrLimitsValueAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x70 
        /// </summary>
        [CommandMapping("0x70")]
        Task<BaseResponse> SetSoftwareVersionAsync(string version, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x71
        /// </summary>
        [CommandMapping("0x71")]
        Task<GenericResponse<string>> GetSoftwareVersionAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x70 
        /// </summary>
        [CommandMapping("0x70")]
        Task<BaseResponse> SetSoftwareCreatedDateAsync(byte day, byte month, ushort year, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x71
        /// </summary>
        [CommandMapping("0x71")]
        Task<GenericResponse<DateTime>> GetSoftwareCreatedDateAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x71
        /// </summary>
        [CommandMapping("0x71")]
        Task<GenericResponse<string>> GetSoftwareNameAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x70 
        /// </summary>
        [CommandMapping("0x70")]
        Task<BaseResponse> SetSoftwareCreatorAsync(string creator, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x71
        /// </summary>
        [CommandMapping("0x71")]
        Task<GenericResponse<string>> GetSoftwareCreatorAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x70 
        /// </summary>
        [CommandMapping("0x70")]
        Task<BaseResponse> SetSoftwareGlobalCommentAsync(string comment, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x71
        /// </summary>
        [CommandMapping("0x71")]
        Task<GenericResponse<string>> GetSoftwareGlobalCommentAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x70 
        /// </summary>
        [CommandMapping("0x70")]
        Task<BaseResponse> SetSoftwareChannelConnectionAsync(byte channelIndex, string connection, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x71
        /// </summary>
        [CommandMapping("0x71")]
        Task<GenericResponse<string>> GetSoftwareChannelConnectionAsync(byte channelIndex, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x70 
        /// </summary>
        [CommandMapping("0x70")]
        Task<BaseResponse> SetSoftwareChannelCommentAsync(byte channelIndex, string comment, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x71
        /// </summary>
        [CommandMapping("0x71")]
        Task<GenericResponse<string>> GetSoftwareChannelCommentAsync(byte channelIndex, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x80
        /// </summary>
        [CommandMapping("0x80")]
        Task<BaseResponse> SetCoolantThresholdValueAsync(byte thresholdValue, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x81
        /// </summary>
        [CommandMapping("0x81")]
        Task<GenericResponse<byte>> GetCoolantThresholdValueAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x82
        /// </summary>
        [CommandMapping("0x82")]
        Task<BaseResponse> SetOilThresholdValueAsync(byte thresholdValue, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x83
        /// </summary>
        [CommandMapping("0x83")]
        Task<GenericResponse<byte>> GetOilThresholdValueAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x84
        /// </summary>
        [CommandMapping("0x84")]
        Task<BaseResponse> SaveSmartConfigurationAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x85
        /// </summary>
        [CommandMapping("0x85")]
        Task<BaseResponse> ForceReadSmartConfigurationAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x86
        /// </summary>
        [CommandMapping("0x86")]
        Task<BaseResponse> SyncTimeAsync(DateTime time, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x86
        /// </summary>
        [CommandMapping("0x86")]
        Task<BaseResponse> SyncTimeAsync(byte hours, byte minutes, byte seconds, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x87
        /// </summary>
        [CommandMapping("0x87")]
        Task<GenericResponse<bool>> IsSystemOverheatedAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x88
        /// </summary>
        [CommandMapping("0x88")]
        Task<BaseResponse> SetIgnoredErrorsNumberAsync(byte ignoredErrorsNumber, CancellationToken cancellationToken = default);

        /// <summary>
        /// 0x89
        /// </summary>
        [CommandMapping("0x89")]
        Task<GenericResponse<byte>> GetIgnoredErrorsNumberAsync(CancellationToken cancellationToken = default);
    }
}
