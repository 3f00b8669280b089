/*
 * Holds one person keyed by AccountId, with Title, Credit, Code, contact strings, VisitorId,
 * ZoneId, WayId, four group ids, SalePriceNoId, SecurLevelId, BlackList, Long, Lat, RefererId and
 * ContactId. Non-nullable members read as zero or empty when unset. Nullable ones such as Remain,
 * CheckRemain and BlackList can be null and need a check before use. LastDate is a string, not a
 * date type.
 */
using System.ComponentModel.DataAnnotations;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Models;

public class Person
{
    public int AccountId { get; set; }
    public string Title { get; set; } = "";
    public decimal Credit { get; set; }
    public long Code { get; set; }
    public string Comment { get; set; } = "";
    public string Introducer { get; set; } = "";
    public int? VisitorId { get; set; }
    public int? ZoneId { get; set; }
    public int? WayId { get; set; }
    public string? Mobile { get; set; }
    public string? Tel { get; set; }
    public string? Address { get; set; }
    public string? LastDate { get; set; }
    public decimal? Remain { get; set; }
    public decimal? CheckRemain { get; set; }
    public int? GroupId1 { get; set; }
    public int? GroupId2 { get; set; }
    public int? GroupId3 { get; set; }
    public int? GroupId4 { get; set; }
    public int SalePriceNoId { get; set; }
    public int SecurLevelId { get; set; }
    public bool? BlackList { get; set; }
    public decimal? Long { get; set; }
    public decimal? Lat { get; set; }
    public int? RefererId { get; set; }
    public int? ContactId { get; set; }
}
