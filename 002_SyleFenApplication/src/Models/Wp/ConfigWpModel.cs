namespace SyleFen.Application.Models.Wp;

/// <summary>
/// Which syncs run in the background.
/// </summary>
public class ConfigWpModel
{
    public bool ImportUsersBackground { get; set; }
    public bool ImportColorBackground { get; set; }
    public bool ImportProductBackground { get; set; }
    public bool ImportSizeBackground { get; set; }
    public bool ImportVariationBackground { get; set; }
    public bool ImportProductGroupBackground { get; set; }
    public bool ImportProductImageBackground { get; set; }
    public bool ImportProductPriceBackground { get; set; }
    public bool ImportSendOrdersBackground { get; set; }
}
