/*
 * Async person contract: insert a person and receive a response model.
 */
using System.Threading.Tasks;
using SyleFen.Application.Models;

namespace SyleFen.Application.Services
{
    public interface IPersonService
    {
        Task<InsertPersonResponseModel> Insert(InsertPersonModel model);
    }
}
