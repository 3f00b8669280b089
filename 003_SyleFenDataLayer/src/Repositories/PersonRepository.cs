/*
 * Calls SQL Server stored procedures through Dapper to read and write person, contact,
 * contact-detail and person-group rows. Each method follows the same path: it builds a
 * DynamicParameters set, lets the credential add its own values, appends the method's own values,
 * and then runs the procedure on the connection reached through Context.Connection.Value. Read
 * methods map result rows onto model types. The two insert methods return an int, taken from an
 * output parameter in one case and a scalar in the other. No method here opens or closes the
 * connection or starts a transaction.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;
using System.Data;
using System.Linq.Expressions;

namespace SyleFen.DataLayer.Repositories
{
    /// <summary>
    /// Each public method is named after the stored procedure it runs, except
    /// STP_API_SearchPersons, which runs STP_API_SelectPersons.
    /// </summary>
    public class PersonRepository : GenericRepository, IPersonRepository
    {
        /// <summary>
        /// Context and logger are handed to GenericRepository; every method below reads Context,
        /// and none of them uses the logger.
        /// </summary>
        public PersonRepository(DatabaseContext context,ILogger logger) : base(context,logger) { }


        public async Task<Person?> STP_API_GetPerson(CredentialModel credential, int personId)
        {
            var parametrs = new DynamicParameters();
            // The returned set replaces the local variable, so later Add calls go to whatever
            // object AddToParameters hands back; credential values are added before the method's
            // own ones.
            parametrs = credential.AddToParameters(parametrs);
            parametrs.Add("PersonId", personId);

            // FirstOrDefault gives null when the procedure returns no row; if it returns several,
            // only the first is mapped.
            return (await Context.Connection.Value.QueryAsync<Person>("STP_API_GetPerson",
                                                                       parametrs,
                                                                       commandType: CommandType.StoredProcedure)).FirstOrDefault();
        }


        public async Task<int> STP_API_InsertContact(CredentialModel credential, string title, string address)
        {
            var parameters = new DynamicParameters();
            parameters = credential.AddToParameters(parameters);
            parameters.Add("Title", title);
            parameters.Add("Address", address);
            // ID carries no input value; the procedure fills it as an Int32 output.
            parameters.Add("ID", dbType: DbType.Int32, direction: ParameterDirection.Output);

            await Context.Connection.Value.ExecuteAsync("STP_API_InsertContact",
                                                       parameters,
                                                        commandType: CommandType.StoredProcedure);
            // The output value can only be read once ExecuteAsync has completed, which is why Get
            // comes after the await.
            return parameters.Get<int>("ID");
        }

        public async Task<int> STP_API_InsertContactDetail(CredentialModel credential, int localId,
                                                           int contactId,  int contactDetailId, string value)
        {
            var parametrs = new DynamicParameters();
            parametrs = credential.AddToParameters(parametrs);
            parametrs.Add("LocalId", localId);
            parametrs.Add("FK_ContactId", contactId);
            parametrs.Add("ContactDetailId", contactDetailId);
            parametrs.Add("Value", value);

            // Unlike STP_API_InsertContact, the result is the first column of the first row the
            // procedure selects, converted to int, rather than an output parameter.
            return await Context.Connection.Value.ExecuteScalarAsync<int>("STP_API_InsertContactDetail",
                                                                           parametrs,
                                                                           commandType: CommandType.StoredProcedure);
        }

        public async Task<List<ContactDetail>> STP_API_SelectContactDetails(CredentialModel credential)
        {
            var parametrs = new DynamicParameters();
            parametrs = credential.AddToParameters(parametrs);

            // ToList reads every row into memory; an empty result set gives an empty list, not
            // null.
            return (await Context.Connection.Value.QueryAsync<ContactDetail>("STP_API_SelectContactDetails",
                                                                       parametrs,
                                                                       commandType: CommandType.StoredProcedure)).ToList();
        }

        public async Task<List<Contact>> STP_API_SelectContacts(CredentialModel credential)
        {
            var parametrs = new DynamicParameters();
            parametrs = credential.AddToParameters(parametrs);

            return (await Context.Connection.Value.QueryAsync<Contact>("STP_API_SelectContacts",
                                                                       parametrs,
                                                                       commandType: CommandType.StoredProcedure)).ToList();
        }

        public async Task<List<PersonGroup>> STP_API_SelectPersonGroups(CredentialModel credential)
        {
            var parametrs = new DynamicParameters();
            parametrs = credential.AddToParameters(parametrs);

            return (await Context.Connection.Value.QueryAsync<PersonGroup>("STP_API_SelectPersonGroups",
                                                                       parametrs,
                                                                       commandType: CommandType.StoredProcedure)).ToList();
        }

        public async Task<List<Person>> STP_API_SelectPersons(CredentialModel credential,int minPersonId,int pageCount)
        {
            var parametrs = new DynamicParameters();
            parametrs = credential.AddToParameters(parametrs);
            // The values go to the procedure unchanged, so for example minPersonId 100 and
            // pageCount 50 reach it as 100 and 50; how they limit the rows is decided inside the
            // procedure.
            parametrs.Add("MinPersonId", minPersonId);
            parametrs.Add("PageCount", pageCount);

            return (await Context.Connection.Value.QueryAsync<Person>("STP_API_SelectPersons",
                                                                       parametrs,
                                                                       commandType: CommandType.StoredProcedure)).ToList();
        }

        /// <summary>
        /// Term goes with the paging values of the whole list (from person 0, with no page limit),
        /// so the search is not cut to one page.
        /// </summary>
        public async Task<List<Person>> STP_API_SearchPersons(CredentialModel credential, string term)
        {
            var parametrs = new DynamicParameters();
            parametrs = credential.AddToParameters(parametrs);
            parametrs.Add("MinPersonId", 0);
            parametrs.Add("PageCount", int.MaxValue);
            // Term is the only parameter that STP_API_SelectPersons does not get from the paged
            // method above.
            parametrs.Add("Term", term);

            return (await Context.Connection.Value.QueryAsync<Person>("STP_API_SelectPersons",
                                                                       parametrs,
                                                                       commandType: CommandType.StoredProcedure)).ToList();
        }

        /// <summary>
        /// Only the credential is sent, with no paging or filter values, so the procedure alone
        /// decides which persons come back.
        /// </summary>
        public async Task<List<Person>> STP_API_WP_SelectPersons(CredentialModel credential)
        {
            var parametrs = new DynamicParameters();
            parametrs = credential.AddToParameters(parametrs);

            return (await Context.Connection.Value.QueryAsync<Person>("STP_API_WP_SelectPersons",
                                                                       parametrs,
                                                                       commandType: CommandType.StoredProcedure)).ToList();
        }
    }
}
