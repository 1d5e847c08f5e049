/*
 * Bit flags, one for the changed or unchanged outcome of each module; TuningChanged with
 * XlrUnchanged combines to 1 | 8 = 9.
 */
using System;

namespace TorlaNor.Models;

[Flags]
public enum ChangeDriveModeResults : byte
{
    Undefined = 0,
    TuningChanged = 1 << 0,
    TuningUnchanged = 1 << 1,
    XlrChanged = 1 << 2,
    XlrUnchanged = 1 << 3,

    // The names the callers use.
    None = Undefined,
    TuningSucceed = TuningChanged,
    TuningFail = TuningUnchanged,
    XlrSucceed = XlrChanged,
    XlrFail = XlrUnchanged
}
