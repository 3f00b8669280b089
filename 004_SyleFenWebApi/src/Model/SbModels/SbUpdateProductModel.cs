/*
 * XML payload whose root element is named Data, carrying a single product id.
 */
using System.Xml.Serialization;

namespace SyleFen.WebApi.Model.SbModels
{
    [XmlRoot(ElementName = "Data")]
    public class SbUpdateProductModel
    {
        public int ProductId { get; set; }
    }
}
