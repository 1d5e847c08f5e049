/*
 * XmlSerializer mapping for a mappingData reply: fahrzeugService fills CarId, and sport, sportPlus
 * and race fill Eco, Sport and Race as bytes, so each must be 0 to 255.
 */
using System.Xml.Serialization;
using TorlaNor.Abstractions.Data;

namespace TorlaNor.Data.BackendClient
{
    [XmlType(AnonymousType = true, Namespace = "http://app.vendor.example/speedapp")]
    [XmlRoot(Namespace = "http://app.vendor.example/speedapp", IsNullable = false, ElementName = "mappingData")]

    public class CarMappingData : ICarMappingData
    {
        [XmlElement(ElementName = "fahrzeugService")]
        public string? CarId { get; set; }

        [XmlElement("sport")]
        public byte Eco { get; set; }

        [XmlElement("sportPlus")]
        public byte Sport { get; set; }

        [XmlElement("race")]
        public byte Race { get; set; }
    }
}
