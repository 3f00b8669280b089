using SyleFen.Application.Models;

namespace SyleFen.Application.Services;

/// <summary>
/// Stores a person as the database lays it out: a level-one account, a contact with its details,
/// and the person account that ties them together.
/// </summary>
public class PersonService : BaseService<PersonService>, IPersonService
{
    public async Task<InsertPersonResponseModel> Insert(InsertPersonModel model)
    {
        var credential = CTX.SessionUser.Credential;
        var person = CTX.Uow.Person.Value;
        var response = new InsertPersonResponseModel
        {
            LocalId = model.LocalId,
            AccountId = await CTX.Uow.Account.Value.STP_API_InsertAccountL1(credential, model.Title, model.Credit,
                model.UserSecLevel, model.Code0),
            ContactId = await person.STP_API_InsertContact(credential, model.Title, model.Address)
        };
        foreach (var detail in model.ContactDetails)
        {
            var detailId = await person.STP_API_InsertContactDetail(credential, detail.LocalId, response.ContactId,
                detail.ContactDetailId, detail.Value);
            response.ContactDetails.Add(new InsertedIdModel { LocalId = detail.LocalId, Id = detailId });
        }
        await CTX.Uow.Account.Value.STP_API_InsertPersonAccount(credential, response.AccountId, model.GroupId1,
            model.GroupId2, model.GroupId3, model.GroupId4, model.Comment, model.Code, response.ContactId,
            model.SalePriceNoId, model.VisitorId, model.ZoneId, model.WayId, model.RefererId, model.BlackList,
            model.SignatureImage, model.PersonImage);
        return response;
    }
}
