using SyleFen.Application.Models;

namespace SyleFen.Application.Services;

/// <summary>
/// Stores an invoice with its items and expenses, and links it to the document item of its payment.
/// </summary>
public class InvoiceService : BaseService<InvoiceService>, IInvoiceService
{
    public async Task<InsertInvoiceResponseModel> Insert(InsertInvoiceModel model)
    {
        var credential = CTX.SessionUser.Credential;
        var repository = CTX.Uow.Invoice.Value;
        var response = new InsertInvoiceResponseModel
        {
            LocalId = model.LocalId,
            InvoiceId = await repository.STP_API_InsertInvoice(credential, model.LocalId, model.CustomerId,
                model.VisitorId, model.InvoiceType, model.InvoiceDate, model.RegisterDateTime, model.Comment,
                model.ProjectId, model.Amani, model.Signature)
        };
        foreach (var item in model.Items)
        {
            var itemId = await repository.STP_API_InsertInvoiceItem(credential, response.InvoiceId, item.LocalId,
                item.RowNumber, item.ProductId, item.Price, item.Count, item.Unit, item.UnitRate, item.Quantity,
                item.Offer, item.Warehouse, item.DiscountPercent, item.TaxPercent, item.Width, item.Length,
                item.Term, item.Comment, item.Color, item.Size);
            response.Items.Add(new InsertedIdModel { LocalId = item.LocalId, Id = itemId });
        }
        foreach (var expense in model.Expenses)
        {
            var expenseId = await repository.STP_API_InsertInvoiceExpense(credential, response.InvoiceId,
                expense.LocalId, expense.ExpenseTypeId, expense.Price);
            response.Expenses.Add(new InsertedIdModel { LocalId = expense.LocalId, Id = expenseId });
        }
        return response;
    }

    public Task UpdateDocumentItemId(int invoiceId, int documentId)
    {
        return CTX.Uow.Invoice.Value.STP_API_UpdateInvoiceDocumentId(CTX.SessionUser.Credential, documentId, invoiceId);
    }
}
