/*
 * XML payload whose root element is named Data, carrying a single person id.
 */
using System.Xml.Serialization;

namespace SyleFen.WebApi.Model.SbModels
{
    [XmlRoot(ElementName = "Data")]
    public class SbUpdatePersonModel
    {
        public int PersonId { get; set; }
    }
}
