namespace SyleFen.Application.Models.Wp;

public class DeleteProductRequest
{
    public int ProductId { get; set; }
}
