using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Repositories;
public interface IInvoiceRepository : IGenericRepository
{
    /// <summary>
    /// Returns the new invoice id, which item and expense inserts need. Signature and project may
    /// be null.
    /// </summary>
    Task<int> STP_API_InsertInvoice(CredentialModel credential, int localId, int? customerId, int? visitorId,
        InvoiceType invoiceType, DateTime invoiceDate, DateTime registerDateTime, string comment,
        int? projectId, bool amani, byte[]? signature);
    Task<int> STP_API_InsertInvoiceExpense(CredentialModel credential, int invoiceId, int localId, int expenseTypeId,
        decimal price);
    /// <summary>
    /// Inserts one line of an invoice. Warehouse, colour and size may be null, and the line is
    /// linked by invoiceId and rowNumber.
    /// </summary>
    Task<int> STP_API_InsertInvoiceItem(CredentialModel credential, int invoiceId, int localId, int rowNumber,
        int productId, decimal price, decimal count, string unit, decimal unitRate, decimal quantity, decimal offer,
        int? warehouse, decimal discountPercent, decimal taxPercent, decimal width, decimal length, string term, string comment,
        int? color, int? size);
    Task<List<InvoiceTypeModel>> STP_API_SelectInvoiceTypes(CredentialModel credential);
    /// <summary>
    /// Links an invoice to the document item that records its payment.
    /// </summary>
    Task STP_API_UpdateInvoiceDocumentId(CredentialModel credential, int documentItemId, int invoiceId);
    /// <summary>
    /// Differs only in name casing from the similar method in the document repository.
    /// </summary>
    Task<List<ExpenseType>> Stp_api_SelectInvoiceExpensesType(CredentialModel credential);
}
