/*
 * OBD error data: an optional error count, and separate lists of permanent and pending error
 * strings.
 */
using System.Collections.Generic;

namespace TorlaNor.Abstractions.Obd
{
    public interface IObdErrorStorage
    {
        int? NoOfErrors { get; set; }
        IList<string> PermanentErrors { get; set; }
        IList<string> PendingErrors { get; set; }
    }
}
