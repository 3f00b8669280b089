/*
 * Writes invoices, their items and expenses through stored procedures and reads invoice and
 * expense types, using Dapper over the connection in the shared DatabaseContext. Each method lets
 * the credential fill the parameter set first, then adds its own arguments by name. The three
 * insert methods declare an Int32 output parameter named ID and return the value the procedure
 * places there. The id returned by STP_API_InsertInvoice is the same kind of value the item,
 * expense and document-id methods take as invoiceId.
 */
using System.Data;
using System.Globalization;
using Dapper;
using Microsoft.Extensions.Logging;
using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Repositories;

#region IInvoiceRepository Implementation
public class InvoiceRepository : GenericRepository, IInvoiceRepository
{
    #region constructor
    public InvoiceRepository(DatabaseContext context, ILogger logger) : base(context, logger)
    {
    }
    #endregion

    #region STP_API_InsertInvoice
    /// <summary>
    /// localId is passed through alongside the server id that comes back. Null ids and a null
    /// signature reach the database as NULL, and invoiceType is sent as its underlying integer, as
    /// Dapper does for enums.
    /// </summary>
    public async Task<int> STP_API_InsertInvoice(
      CredentialModel credential,
      int localId,
      int? customerId,
      int? visitorId,
      InvoiceType invoiceType,
      DateTime invoiceDate,
      DateTime registerDateTime,
      string comment,
      int? projectId,
      bool amani,
      byte[]? signature)
    {

        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("LocalId", localId);
        parameters.Add("CustomerId", customerId);
        parameters.Add("VisitorId", visitorId);
        parameters.Add("InvoiceType", invoiceType);
        // Unlike RegisterDateTime, the invoice date is sent as text: the yyyy/MM/dd pattern is
        // applied under the fa-IR culture, so the year, month and day written come from that
        // culture's calendar, and the procedure must accept that string.
        parameters.Add("InvoiceDate", invoiceDate.ToString("yyyy/MM/dd", new CultureInfo("fa-IR")));
        parameters.Add("RegisterDateTime", registerDateTime);
        parameters.Add("Comment", comment);
        parameters.Add("ProjectId", projectId);
        parameters.Add("Amani", amani);
        parameters.Add("Signature", signature);
        // Declared with no input value; the procedure is expected to set it to the new invoice's
        // id.
        parameters.Add("ID", dbType: DbType.Int32, direction: ParameterDirection.Output);
        await Context.Connection.Value.ExecuteAsync("STP_API_InsertInvoice", parameters, commandType: CommandType.StoredProcedure);


        // Read only after the await, because Dapper copies output values back into the parameter
        // set once the command has finished.
        return parameters.Get<int>("ID");
    }

    #endregion

    #region STP_API_InsertInvoiceExpense
    public async Task<int> STP_API_InsertInvoiceExpense(
        CredentialModel credential,
        int invoiceId,
        int localId,
        int expenseTypeId,
        decimal price)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("InvoiceId", invoiceId);
        parameters.Add("LocalId", localId);
        parameters.Add("ExpenseTypeId", expenseTypeId);
        parameters.Add("Price", price);
        parameters.Add("ID", dbType: DbType.Int32, direction: ParameterDirection.Output);
        // The procedure called is STP_API_InsertInvoiceExpenses, plural, so renaming either side
        // means updating this command text.
        await Context.Connection.Value.ExecuteAsync("STP_API_InsertInvoiceExpenses", parameters, commandType: CommandType.StoredProcedure);


        return parameters.Get<int>("ID");
    }
    #endregion

    #region STP_API_InsertInvoiceItem
    /// <summary>
    /// Sends one invoice line. Price, count, unit rate, quantity, offer, width and length go
    /// through unchanged, while both percentages are rescaled before sending.
    /// </summary>
    public async Task<int> STP_API_InsertInvoiceItem(
        CredentialModel credential,
        int invoiceId,
        int localId,
        int rowNumber,
        int productId,
        decimal price,
        decimal count,
        string unit,
        decimal unitRate,
        decimal quantity,
        decimal offer,
        int? warehouse,
        decimal discountPercent,
        decimal taxPercent,
        decimal width,
        decimal length,
        string term,
        string comment,
        int? color,
        int? size)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("InvoiceId", invoiceId);
        parameters.Add("LocalId", localId);
        parameters.Add("RowNumber", rowNumber);
        parameters.Add("ProductId", productId);
        parameters.Add("Price", price);
        parameters.Add("Count", count);
        parameters.Add("Unit", unit);
        parameters.Add("UnitRate", unitRate);
        parameters.Add("Quantity", quantity);
        parameters.Add("Offer", offer);
        parameters.Add("Warehouse", warehouse);
        // Percent arguments are taken as whole percentages and divided by 100, so discountPercent
        // 15 is sent as 0.15 and taxPercent 9 as 0.09; passing an already scaled 0.15 would send
        // 0.0015.
        parameters.Add("DiscountPercent", discountPercent / 100);
        parameters.Add("TaxPercent", taxPercent / 100);
        parameters.Add("Width", width);
        parameters.Add("Length", length);
        parameters.Add("Term", term);
        parameters.Add("Comment", comment);
        parameters.Add("Color", color);
        parameters.Add("Size", size);
        parameters.Add("ID", dbType: DbType.Int32, direction: ParameterDirection.Output);
        await Context.Connection.Value.ExecuteAsync("STP_API_InsertInvoiceItem", parameters, commandType: CommandType.StoredProcedure);


        return parameters.Get<int>("ID");
    }

    #endregion

    #region STP_API_SelectInvoiceTypes
    public async Task<List<InvoiceTypeModel>> STP_API_SelectInvoiceTypes(
    CredentialModel credential)
    {

        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        var result = await Context.Connection.Value.QueryAsync<InvoiceTypeModel>("STP_API_SelectInvoiceTypes", parameters, commandType: CommandType.StoredProcedure);

        return result.ToList();
    }

    #endregion


    #region STP_API_UpdateInvoiceDocumentId
    /// <summary>
    /// Links an invoice to a document item. Nothing is returned and the row count is dropped, so
    /// callers can't tell from here whether any row changed.
    /// </summary>
    public async Task STP_API_UpdateInvoiceDocumentId(
        CredentialModel credential,
        int documentItemId,
        int invoiceId)
    {

        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("documentItemId", documentItemId);
        parameters.Add("InvoiceId", invoiceId);
        await Context.Connection.Value.ExecuteAsync("STP_API_UpdateInvoiceDocumentId", parameters, commandType: CommandType.StoredProcedure);


    }
    #endregion

    #region Stp_api_SelectInvoiceExpencesType
    public async Task<List<ExpenseType>> Stp_api_SelectInvoiceExpensesType(
    CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        // Calls the procedure by its schema-qualified name, spelled as written here, which differs
        // from this method's name; the list is empty when no expense types come back.
        var result = await Context.Connection.Value.QueryAsync<ExpenseType>("dbo.Stp_api_SelectInvoiceExpencesType", parameters, commandType: CommandType.StoredProcedure);
        return result.ToList();

    }
    #endregion

}
#endregion
