namespace SyleFen.Application.Models.Wp;

public class UpdateProductRequest
{
    public int ProductId { get; set; }
}
