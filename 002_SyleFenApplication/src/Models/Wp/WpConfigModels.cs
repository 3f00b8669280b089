namespace SyleFen.Application.Models.Wp;

// The shop plugin's settings, one class per settings page.

public class WpWarehouseConfig
{
    public int? pacc_warehouse { get; set; }
}

/// <summary>
/// The accounting bank account that paid shop orders are paid into.
/// </summary>
public class WpGatewayConfig
{
    public int? pacc_gateway { get; set; }
}

public class WpSyncUserConfig
{
    public bool pacc_user_first_name { get; set; }
    public bool pacc_user_address { get; set; }
}

public class WpSyncProductGroupConfig
{
    public bool pacc_product_category_name { get; set; }
}

public class WpSyncProductConfig
{
    public bool pacc_product_name { get; set; }
    public bool pacc_product_description { get; set; }
    public bool pacc_product_categories { get; set; }
}

/// <summary>
/// Which accounting price (SalePrice1..SalePrice5, UserPrice) fills each shop price.
/// </summary>
public class WpPriceConfig
{
    public string pacc_regular_price { get; set; }
    public string pacc_sale_price { get; set; }
}

public class WpProductId
{
    public int AccountingId { get; set; }
}
