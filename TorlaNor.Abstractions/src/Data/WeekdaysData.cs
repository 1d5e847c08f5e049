/*
 * XML form of a weekday entry. The ignored OpeningHours interface property is written through a
 * concrete proxy, and the days go in a days array.
 */
using System.Xml.Serialization;

namespace TorlaNor.Abstractions.Data
{
    public class WeekdaysData : IWeekdaysData
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlElement("openingHours")]
        public OpeningHoursData OpeningHoursSerializable
        {
            // An OpeningHours of any other IOpeningHoursData type reads as null, so it is not
            // written.
            get => OpeningHours as OpeningHoursData;
            set => OpeningHours = value;
        }

        [XmlArray("days")]
        public int[] Days { get; set; }

        [XmlIgnore]
        public IOpeningHoursData OpeningHours { get; set; }
    }
}
