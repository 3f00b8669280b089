using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;
public interface IDocumentRepository : IGenericRepository
{
    /// <summary>
    /// Stores details of a received cheque against a document item. personId may be null.
    /// </summary>
    Task STP_API_InsertCheckGetDetails(CredentialModel credential, int documentItemId, string serial, string sayad,
        string comment, DateTime date, int? personId, string bankAccountNumber, string financialInstitution);
    Task STP_API_InsertCheckGiveDetails(CredentialModel credential, int documentItemId, string serial, string sayad, string comment, DateTime date, int? personId, int accountId);
    /// <summary>
    /// Returns the new document id that item inserts need. localId is the client-side id of the
    /// record.
    /// </summary>
    Task<int> STP_API_InsertDocument(CredentialModel credential, int localId, DateTime documentDate,
        DateTime registerDateTime, string comment, int projectId);
    /// <summary>
    /// Inserts one item moving amounts from the source account to the destination account, and
    /// returns the item id.
    /// </summary>
    Task<int> STP_API_InsertDocumentItem(CredentialModel credential, int localId, int documentId, decimal amountIn,
        decimal amountOut, int srcAccountId, int desAccountId, string comment);
    /// <summary>
    /// Stores the bank payment result fields for a document item.
    /// </summary>
    Task STP_API_InsertDocumentItemBank(CredentialModel credential, int documentItemId, int state, string refNum, string resNum, string terminalId, string cardNumber);
    Task<List<FinancialInstitution>> STP_API_SelectFinancialInstitutions(CredentialModel credential);
    Task<List<ExpenseType>> STP_API_SelectInvoiceExpensesType(CredentialModel credential);
}
