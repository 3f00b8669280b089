/*
 * XML payload rooted at Data with a product id, an optional integer size and color, and a decimal
 * quantity.
 */
using System.Xml.Serialization;

namespace SyleFen.WebApi.Model.SbModels
{
    [XmlRoot(ElementName = "Data")]
    public class SbUpdateQuantityModel
    {
        public int ProductId { get; set; }
        public int? Size { get; set; }
        public int? Color { get; set; }
        public decimal Quantity { get; set; }
    }
}
