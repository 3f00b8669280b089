namespace SyleFen.Application.Models.Wp;

public class DashboardRequest
{
    public int AccountId { get; set; }
}
