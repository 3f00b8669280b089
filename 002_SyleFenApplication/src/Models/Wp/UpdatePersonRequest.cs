namespace SyleFen.Application.Models.Wp;

public class UpdatePersonRequest
{
    public int PersonId { get; set; }
}
