/*
 * Distributor contact record for XmlSerializer: each property maps to the lower-case element named
 * in its attribute. The opening times cross the XML boundary through a concretely typed bridge
 * property, because the serializer cannot handle the interface-typed OpeningTimes, which it is
 * told to ignore.
 */
using System.Xml.Serialization;

namespace TorlaNor.Abstractions.Data
{
    public class DistributorInfoData : IDistributorInfoData
    {
        [XmlElement("resellerId")]
        public int? ResellerId { get; set; }

        [XmlElement("company")]
        public string Company { get; set; }

        [XmlElement("address")]
        public string Address { get; set; }

        [XmlElement("zip")]
        public string Zip { get; set; }

        [XmlElement("city")]
        public string City { get; set; }

        [XmlElement("country")]
        public string Country { get; set; }

        [XmlElement("website")]
        public string Website { get; set; }

        [XmlElement("email")]
        public string Email { get; set; }

        [XmlElement("phone")]
        public string Phone { get; set; }

        [XmlElement("modulename")]
        public string ModuleName { get; set; }

        [XmlElement("comboTuningXlr")]
        public bool ComboTuningXlr { get; set; }

        [XmlElement("openingTimes")]
        public OpeningTimesData OpeningTimesSerializable
        {
            // The 'as' cast gives null for any other IOpeningTimesData implementation, so only
            // OpeningTimesData values are written out.
            get => OpeningTimes as OpeningTimesData;
            set => OpeningTimes = value;
        }

        [XmlIgnore]
        public IOpeningTimesData OpeningTimes { get; set; }
    }
}
