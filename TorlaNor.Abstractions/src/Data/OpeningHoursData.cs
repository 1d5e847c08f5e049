/*
 * XML-serializable opening hours whose properties map to lowercase id, start and end elements.
 */
using System.Xml.Serialization;

namespace TorlaNor.Abstractions.Data
{
    public class OpeningHoursData : IOpeningHoursData
    {
        [XmlElement("id")]
        public int? Id { get; set; }

        [XmlElement("start")]
        public string Start { get; set; }

        [XmlElement("end")]
        public string End { get; set; }
    }
}
