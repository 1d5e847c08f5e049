/*
 * Holds OBD error codes as permanent and pending lists, with a separately set, nullable error
 * count.
 */
using System.Collections.Generic;
using TorlaNor.Abstractions.Obd;

namespace TorlaNor.Models
{
    public class ObdErrorStorage : IObdErrorStorage
    {
        public IList<string> PermanentErrors { get; set; }
        public IList<string> PendingErrors { get; set; }
        public int? NoOfErrors { get; set; }
    };
}
