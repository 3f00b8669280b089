using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;
public interface IPersonRepository : IGenericRepository
{
    /// <summary>
    /// Fetches one person by id.
    /// </summary>
    Task<Person> STP_API_GetPerson(CredentialModel credential, int personId);
    Task<int> STP_API_InsertContact(CredentialModel credential, string title, string address);
    Task<List<Person>> STP_API_SearchPersons(CredentialModel credential, string term);
    Task<int> STP_API_InsertContactDetail(CredentialModel credential, int localId, int contactId, int contactDetailId,
        string value);
    Task<List<ContactDetail>> STP_API_SelectContactDetails(CredentialModel credential);
    Task<List<Contact>> STP_API_SelectContacts(CredentialModel credential);
    Task<List<PersonGroup>> STP_API_SelectPersonGroups(CredentialModel credential);
    /// <summary>
    /// Returns persons in pages, starting after minPersonId, with up to pageCount persons per page.
    /// </summary>
    Task<List<Person>> STP_API_SelectPersons(CredentialModel credential, int minPersonId, int pageCount);
    Task<List<Person>> STP_API_WP_SelectPersons(CredentialModel credential);
}
