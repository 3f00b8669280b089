using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.Application.Models;

public class InsertPersonModel
{
    public int LocalId { get; set; }
    public string Title { get; set; } = "";
    public decimal Credit { get; set; }
    public UserSecLevels UserSecLevel { get; set; }
    public int Code0 { get; set; }
    public string Address { get; set; } = "";
    public int? GroupId1 { get; set; }
    public int? GroupId2 { get; set; }
    public int? GroupId3 { get; set; }
    public int? GroupId4 { get; set; }
    public string Comment { get; set; } = "";
    public long? Code { get; set; }
    public int SalePriceNoId { get; set; }
    public int? VisitorId { get; set; }
    public int? ZoneId { get; set; }
    public int? WayId { get; set; }
    public int? RefererId { get; set; }
    public bool BlackList { get; set; }
    public byte[]? SignatureImage { get; set; }
    public byte[]? PersonImage { get; set; }
    public List<InsertContactDetailModel> ContactDetails { get; set; } = new();
}

public class InsertContactDetailModel
{
    public int LocalId { get; set; }
    public int ContactDetailId { get; set; }
    public string Value { get; set; } = "";
}
