// Part of the stand-in for the WooCommerceNET package (NuGet does not serve it here), written from its callers.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using WooCommerceNET.WooCommerce.v2;

namespace WooCommerceNET.WooCommerce.v3;

public class Customer
{
    public ulong? id { get; set; }
    public string username { get; set; }
    public string email { get; set; }
    public string password { get; set; }
    public string first_name { get; set; }
    public string last_name { get; set; }
    public CustomerShipping shipping { get; set; }
}

public class CustomerShipping
{
    public string address_1 { get; set; }
}

public class Product
{
    public ulong? id { get; set; }
    public string sku { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string type { get; set; }
    [JsonConverter(typeof(LooseBoolConverter))]
    public bool? manage_stock { get; set; }
    public int? stock_quantity { get; set; }
    [JsonConverter(typeof(PriceConverter))]
    public decimal? regular_price { get; set; }
    [JsonConverter(typeof(PriceConverter))]
    public decimal? sale_price { get; set; }
    public List<ProductCategoryLine> categories { get; set; }
    public List<ProductAttributeLine> attributes { get; set; }
    public List<ProductImage> images { get; set; }
    public List<ProductMeta> meta_data { get; set; }
}

public class ProductCategoryLine
{
    public ulong? id { get; set; }
    public string name { get; set; }
}

/// <summary>
/// A product's attribute; variation = true makes its options usable by the variations.
/// </summary>
public class ProductAttributeLine
{
    public ulong? id { get; set; }
    public string name { get; set; }
    public bool? visible { get; set; }
    public bool? variation { get; set; }
    public List<string> options { get; set; }
}

public class ProductImage
{
    public ulong? id { get; set; }
    public string src { get; set; }
}

public class Variation
{
    public ulong? id { get; set; }
    public string sku { get; set; }
    [JsonConverter(typeof(LooseBoolConverter))]
    public bool? manage_stock { get; set; }
    public int? stock_quantity { get; set; }
    [JsonConverter(typeof(PriceConverter))]
    public decimal? regular_price { get; set; }
    [JsonConverter(typeof(PriceConverter))]
    public decimal? sale_price { get; set; }
    public List<VariationAttribute> attributes { get; set; }
    public ProductImage image { get; set; }
    public List<ProductMeta> meta_data { get; set; }
}

public class VariationAttribute
{
    public ulong? id { get; set; }
    public string name { get; set; }
    public string option { get; set; }
}

public class ProductCategory
{
    public ulong? id { get; set; }
    public string name { get; set; }
    public string slug { get; set; }
    public ulong? parent { get; set; }
}

public class ProductAttribute
{
    public ulong? id { get; set; }
    public string name { get; set; }
    public string slug { get; set; }
}

public class ProductAttributeTerm
{
    public ulong? id { get; set; }
    public string name { get; set; }
    public string slug { get; set; }
}

public class Order
{
    public ulong? id { get; set; }
    public string status { get; set; }
    public ulong? customer_id { get; set; }
    public DateTime? date_created { get; set; }
    public DateTime? date_paid { get; set; }
    public bool? set_paid { get; set; }
    public string payment_method { get; set; }
    public string transaction_id { get; set; }
    [JsonConverter(typeof(PriceConverter))]
    public decimal? total { get; set; }
    public List<OrderLineItem> line_items { get; set; }
    public List<ProductMeta> meta_data { get; set; }
}

public class OrderLineItem
{
    public ulong? id { get; set; }
    public ulong? product_id { get; set; }
    public ulong? variation_id { get; set; }
    public string sku { get; set; }
    public decimal? quantity { get; set; }
    [JsonConverter(typeof(PriceConverter))]
    public decimal? price { get; set; }
    [JsonConverter(typeof(PriceConverter))]
    public decimal? total { get; set; }
}

/// <summary>
/// WooCommerce writes amounts as strings ("" when unset) and expects strings back.
/// </summary>
public class PriceConverter : JsonConverter<decimal?>
{
    public override decimal? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Number)
        {
            return reader.GetDecimal();
        }
        var text = reader.TokenType == JsonTokenType.String ? reader.GetString() : null;
        return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : null;
    }

    public override void Write(Utf8JsonWriter writer, decimal? value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.Value.ToString(CultureInfo.InvariantCulture));
    }
}

/// <summary>
/// Reads a variation's manage_stock "parent" (stock kept by the product) as null.
/// </summary>
public class LooseBoolConverter : JsonConverter<bool?>
{
    public override bool? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.True || reader.TokenType == JsonTokenType.False)
        {
            return reader.GetBoolean();
        }
        return null;
    }

    public override void Write(Utf8JsonWriter writer, bool? value, JsonSerializerOptions options)
    {
        writer.WriteBooleanValue(value.Value);
    }
}
