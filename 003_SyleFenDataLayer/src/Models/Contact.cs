/*
 * Links a ContactId to a ContactDetailId and stores the contact's string Value.
 */
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Models;

public class Contact
{
    public int ContactId { get; set; }
    public int ContactDetailId { get; set; }
    public string Value { get; set; } = "";
}
