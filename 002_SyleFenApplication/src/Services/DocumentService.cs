using SyleFen.Application.Models;

namespace SyleFen.Application.Services;

/// <summary>
/// Stores a document with its items, and each item's cheque and bank payment where it carries one.
/// </summary>
public class DocumentService : BaseService<DocumentService>, IDocumentService
{
    public async Task<InsertDocumentResponseModel> Insert(InsertDocumentModel model)
    {
        var credential = CTX.SessionUser.Credential;
        var repository = CTX.Uow.Document.Value;
        var response = new InsertDocumentResponseModel
        {
            LocalId = model.LocalId,
            DocumentId = await repository.STP_API_InsertDocument(credential, model.LocalId, model.DocumentDate,
                model.RegisterDateTime, model.Comment, model.ProjectId)
        };
        foreach (var item in model.Items)
        {
            var itemId = await repository.STP_API_InsertDocumentItem(credential, item.LocalId, response.DocumentId,
                item.AmountIn, item.AmountOut, item.SrcAccountId, item.DesAccountId, item.Comment);
            if (item.CheckGet != null)
            {
                var check = item.CheckGet;
                await repository.STP_API_InsertCheckGetDetails(credential, itemId, check.Serial, check.Sayad,
                    check.Comment, check.Date, check.PersonId, check.BankAccountNumber, check.FinancialInstitution);
            }
            if (item.CheckGive != null)
            {
                var check = item.CheckGive;
                await repository.STP_API_InsertCheckGiveDetails(credential, itemId, check.Serial, check.Sayad,
                    check.Comment, check.Date, check.PersonId, check.AccountId);
            }
            if (item.Bank != null)
            {
                var bank = item.Bank;
                await repository.STP_API_InsertDocumentItemBank(credential, itemId, bank.State, bank.RefNum,
                    bank.ResNum, bank.TerminalId, bank.CardNumber);
            }
            response.Items.Add(new InsertedIdModel { LocalId = item.LocalId, Id = itemId });
        }
        return response;
    }
}
