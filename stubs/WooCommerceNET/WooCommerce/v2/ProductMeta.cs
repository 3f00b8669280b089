// Part of the stand-in for the WooCommerceNET package (NuGet does not serve it here), written from its callers.
namespace WooCommerceNET.WooCommerce.v2;

/// <summary>
/// One meta_data entry of a product or an order; a read value is a JsonElement.
/// </summary>
public class ProductMeta
{
    public ulong? id { get; set; }
    public string key { get; set; }
    public object value { get; set; }
}
