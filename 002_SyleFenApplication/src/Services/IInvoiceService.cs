/*
 * Async invoice contract: insert an invoice for a response model, or set an invoice's document
 * item id.
 */
using System.Threading.Tasks;
using SyleFen.Application.Models;

namespace SyleFen.Application.Services
{
    public interface IInvoiceService
    {
        Task<InsertInvoiceResponseModel> Insert(InsertInvoiceModel model);
        Task UpdateDocumentItemId(int invoiceId, int documentId);
    }
}
