/*
 * XML form of opening times. XmlSerializer cannot handle interface arrays, so the ignored Weekdays
 * array is read and written through a proxy array of concrete WeekdaysData.
 */
using System.Linq;
using System.Xml.Serialization;

namespace TorlaNor.Abstractions.Data
{
    public class OpeningTimesData : IOpeningTimesData
    {
        [XmlElement("id")]
        public int? Id { get; set; }

        [XmlElement("zone")]
        public string Zone { get; set; }

        [XmlElement("weekdays")]
        public WeekdaysData[] WeekdaysSerializable
        {
            // Every element must be a WeekdaysData or Cast throws; a null array gives null.
            get => Weekdays?.Cast<WeekdaysData>().ToArray();
            set => Weekdays = value;
        }

        [XmlIgnore]
        public IWeekdaysData[] Weekdays { get; set; }
    }
}
