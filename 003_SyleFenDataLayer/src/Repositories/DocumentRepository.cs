/*
 * Wraps the stored procedures for financial documents through Dapper: document headers, their
 * items, cheque details received or given, bank details for an item, and lookup lists of financial
 * institutions and expense types. Each method builds DynamicParameters from the credential, adds
 * its own values and runs one procedure on the connection held by the inherited Context. Inserting
 * a document or an item returns the new key from an ID output parameter. Callers pass these keys
 * back as documentId when adding items and as documentItemId when adding cheque or bank details.
 */
using SyleFen.DataLayer.Models;
using System.Data;
using Dapper;
using System;
using System.Threading.Tasks;
using SyleFen.DataLayer.Context;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Extensions.Logging;

namespace SyleFen.DataLayer.Repositories
{
	public class DocumentRepository : GenericRepository, IDocumentRepository
    {
        public DocumentRepository(DatabaseContext context, ILogger logger) : base(context, logger)
        {
        }

        /// <summary>
        /// Stores details of a received cheque against an existing document item, including the
        /// bank account number and institution it came from.
        /// </summary>
        public async Task STP_API_InsertCheckGetDetails(CredentialModel credential, int documentItemId, string serial, string sayad, string comment, DateTime date, int? personId, string bankAccountNumber, string financialInstitution)
		{
			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			parameters.Add("DocumentItemId", documentItemId);
			parameters.Add("Serial", serial);
			parameters.Add("Sayad", sayad);
			parameters.Add("Comment", comment);
			// The date is sent as text formatted with the fa-IR culture, whose calendar is the
			// Persian one. The year, month and day are therefore Persian values, not Gregorian
			// ones, and the procedure receives a string rather than a date type.
			parameters.Add("Date", date.ToString("yyyy/MM/dd", new CultureInfo("fa-IR")));
			parameters.Add("PersonId", personId);
			parameters.Add("BankAccountNumber", bankAccountNumber);
			parameters.Add("FinancialInstitution", financialInstitution);

			
			var result = await Context.Connection.Value.ExecuteAsync(
			  "STP_API_InsertCheckGetDetails",
			   parameters,
			   commandType: CommandType.StoredProcedure);
		}
		/// <summary>
		/// Stores details of a given cheque against a document item and names the account it is
		/// drawn on instead of bank details. The date is formatted the same way as for received
		/// cheques.
		/// </summary>
		public async Task STP_API_InsertCheckGiveDetails(CredentialModel credential, int documentItemId, string serial, string sayad, string comment, DateTime date, int? personId, int accountId)
		{
			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			parameters.Add("DocumentItemId", documentItemId);
			parameters.Add("Serial", serial);
			parameters.Add("Sayad", sayad);
			parameters.Add("Comment", comment);
			parameters.Add("Date", date.ToString("yyyy/MM/dd", new CultureInfo("fa-IR")));
			parameters.Add("PersonId", personId);
			parameters.Add("AccountId", accountId);


			var result = await this.Context.Connection.Value.ExecuteAsync(
			  "STP_API_InsertCheckGiveDetails",
			   parameters,
			   commandType: CommandType.StoredProcedure);
		}

		/// <summary>
		/// Inserts a document header and returns its new key. DocumentDate goes as a
		/// Persian-calendar string, while RegisterDateTime is passed as a DateTime without change.
		/// </summary>
		public async Task<int> STP_API_InsertDocument(CredentialModel credential, int localId, DateTime documentDate, DateTime registerDateTime, string comment, int projectId)
		{
			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			parameters.Add("LocalId", localId);
			parameters.Add("DocumentDate", documentDate.ToString("yyyy/MM/dd", new CultureInfo("fa-IR")));
			parameters.Add("RegisterDateTime", registerDateTime);
			parameters.Add("Comment", comment);
			parameters.Add("ProjectId", projectId);


			parameters.Add("Comment", comment);
			// The procedure fills ID, and Get<int> reads it only after the await has completed.
			parameters.Add("ID", null, DbType.Int32, ParameterDirection.Output);

			var result = await this.Context.Connection.Value.ExecuteAsync(
			  "STP_API_InsertDocument",
			   parameters,
			   commandType: CommandType.StoredProcedure);

			return parameters.Get<int>("ID");
		}

		/// <summary>
		/// Adds one line to the document with both incoming and outgoing amounts and its source and
		/// destination accounts. It returns the new item key that the cheque and bank detail
		/// methods use.
		/// </summary>
		public async Task<int> STP_API_InsertDocumentItem(CredentialModel credential, int localId, int documentId, decimal amountIn, decimal amountOut, int srcAccountId, int desAccountId, string comment)
		{
			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			parameters.Add("LocalId", localId);
			parameters.Add("DocumentId", documentId);
			parameters.Add("AmountIn", amountIn);
			parameters.Add("AmountOut", amountOut);
			parameters.Add("SrcAccountId", srcAccountId);
			parameters.Add("DesAccountId", desAccountId);
			parameters.Add("Comment", comment);
			parameters.Add("ID", null, DbType.Int32, ParameterDirection.Output);

			var result = await this.Context.Connection.Value.ExecuteAsync(
			  "STP_API_InsertDocumentItem",
			   parameters,
			   commandType: CommandType.StoredProcedure);

			return parameters.Get<int>("ID");
		}

		/// <summary>
		/// Records bank payment data for an existing document item. The state is passed as a raw
		/// integer and its meaning is left to the procedure.
		/// </summary>
		public async Task STP_API_InsertDocumentItemBank(CredentialModel credential, int documentItemId, int state, string refNum, string resNum, string terminalId, string cardNumber)
		{
			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			parameters.Add("documentItemId", documentItemId);
			parameters.Add("state", state);
			parameters.Add("refNum", refNum);
			parameters.Add("resNum", resNum);
			parameters.Add("terminalId", terminalId);
			parameters.Add("cardNumber", cardNumber);

			var result = await this.Context.Connection.Value.ExecuteAsync(
			  "STP_API_InsertDocumentItemBank",
			   parameters,
			   commandType: CommandType.StoredProcedure);
		}
		/// <summary>
		/// Rows are mapped by column name onto FinancialInstitution, and ToList loads them all
		/// before returning.
		/// </summary>
		public async Task<List<FinancialInstitution>> STP_API_SelectFinancialInstitutions(CredentialModel credential)
		{
			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			var result = await Context.Connection.Value.QueryAsync<FinancialInstitution>(
			  "STP_API_SelectFinancialInstitutions",
			   parameters,
			   commandType: CommandType.StoredProcedure);

			return result.ToList();
		}
		public async Task<List<ExpenseType>> STP_API_SelectInvoiceExpensesType(CredentialModel credential)
		{
			var parameters = new DynamicParameters();
			parameters = credential.AddToParameters(parameters);
			// The string passed here is the database procedure name and must match it exactly,
			// whatever the C# method is called.
			var result = await Context.Connection.Value.QueryAsync<ExpenseType>(
				"STP_API_SelectInvoiceExpencesType",
				parameters,
				commandType: CommandType.StoredProcedure);

			return result.ToList();
		}
	}
}
