/*
 * Wraps the account stored procedures through Dapper. Each method starts a DynamicParameters set
 * from the credential, adds its own values and runs a stored procedure on the connection exposed
 * by the inherited Context. The insert of a level-one account declares an ID output parameter and
 * returns it once the call finishes. The two select methods turn result rows into account models.
 * The other insert only writes and returns nothing.
 */
using System;
using SyleFen.DataLayer.Models;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Threading.Tasks;
using Dapper;
using SyleFen.Infrastructure.Enumeration;
using SyleFen.DataLayer.Context;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
namespace SyleFen.DataLayer.Repositories
{
	
	public class AccountRepository : GenericRepository, IAccountRepository
	{
        public AccountRepository(DatabaseContext context, ILogger logger) : base(context, logger)
        {
        }

        /// <summary>
        /// Adds the credential values first, then title, credit, security level and code0, and
        /// returns the key the procedure writes into ID. The row count from ExecuteAsync is
        /// ignored.
        /// </summary>
        public async Task<int> STP_API_InsertAccountL1(CredentialModel credential, string title, decimal credit, UserSecLevels userSecLevel, int code0)
		{

			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			parameters.Add("Title", title);
			parameters.Add("Credit", credit);
			parameters.Add("UserSecLevel", userSecLevel);
			parameters.Add("code0", code0);
			// The output is declared as Int32 so that it can be read with Get<int>. It only holds
			// a value after ExecuteAsync has completed.
			parameters.Add("ID", null, DbType.Int32, ParameterDirection.Output);

			var result = await Context.Connection.Value.ExecuteAsync(
			  "STP_API_InsertAccountL1",
			   parameters,
			   commandType: CommandType.StoredProcedure);

			return parameters.Get<int>("ID");
		}
        
        /// <summary>
        /// Links person details to an existing account by accountId. The group, code, visitor,
        /// zone, way and referer values may be null and are passed through as they are.
        /// </summary>
        public async Task STP_API_InsertPersonAccount(CredentialModel credential,int accountId,  int? groupId1,  int? groupId2,  int? groupId3,  int? groupId4, string comment, long? code, int contactId, int salePriceNoId, int? visitorId, int? zoneId, int? wayId, int? refererId, bool blackList, byte[] signatureImage, byte[] personImage)
		{

			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			parameters.Add("AccountId", accountId);
			parameters.Add("GroupId1", groupId1);
			parameters.Add("GroupId2", groupId2);
			parameters.Add("GroupId3", groupId3);
			parameters.Add("GroupId4", groupId4);
			parameters.Add("Comment", comment);
			parameters.Add("Code", code);
			parameters.Add("ContactId", contactId);
			parameters.Add("SalePriceNoId", salePriceNoId);
			parameters.Add("VisitorId", visitorId);
			parameters.Add("ZoneId", zoneId);
			parameters.Add("WayId", wayId);
			parameters.Add("RefererId", refererId);
			parameters.Add("BlackList", blackList);
			// Null images become zero-length arrays, so the procedure always gets a binary value
			// for both images rather than a null.
			parameters.Add("SignatureImage", signatureImage ?? new byte[] { });
			parameters.Add("PersonImage", personImage ?? new byte[] { });

			var result = await Context.Connection.Value.ExecuteAsync(
			  "STP_API_InsertPersonAccount",
			   parameters,
			   commandType: CommandType.StoredProcedure);
		}
		public async Task<List<AccountsL0>> STP_API_SelectAccountsL0(CredentialModel credential)
		{
			var parameters = new DynamicParameters();
			parameters = credential.AddToParameters(parameters);
			// The non-generic QueryAsync returns dynamic rows, so each column is read by name
			// below rather than mapped to a type.
			var result = await Context.Connection.Value.QueryAsync(
				"STP_API_SelectAccountsL0",
				parameters,
				commandType: CommandType.StoredProcedure);
			var returnedResult = new List<AccountsL0>();
			foreach (var item in result)
			{
				// Viewing the row as a dictionary allows lookup by column name. A missing Id,
				// Title or type column throws KeyNotFoundException, and a value of another type
				// fails the cast.
				IDictionary<string, object> expandoAccounts = item;
				var type = (string)expandoAccounts["type"];
				
				// "Private" gives no transaction types, while "AmountIn" or "AmountOut" gives only
				// that one. Any other text, or a null type, gives both AmountIn and AmountOut.
				returnedResult.Add(new AccountsL0()
				{
					Id = (int)expandoAccounts["Id"],
					Title = (string)expandoAccounts["Title"],
					Types = type switch
					{
						"Private" => new TransactionType[] { },
						"AmountIn" => new TransactionType[] { TransactionType.AmountIn },
						"AmountOut" => new TransactionType[] { TransactionType.AmountOut },
						_ => new TransactionType[] {  TransactionType.AmountIn ,TransactionType.AmountOut }
					}
				});
			}
			return returnedResult;
		}
		public async Task<List<AccountsL1>> STP_API_SelectAccountsL1(CredentialModel credential)
		{

			var parameters = new DynamicParameters();

			parameters = credential.AddToParameters(parameters);

			// The generic overload maps columns onto AccountsL1 properties by name, and ToList
			// then loads all rows.
			var result = await Context.Connection.Value.QueryAsync<AccountsL1>(
				"STP_API_SelectAccountsL1",
				  parameters,
				  commandType: CommandType.StoredProcedure);

			return result.ToList();
		}

	}
}
