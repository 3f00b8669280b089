using System.Threading.Tasks;
using SyleFen.Application.Models;

namespace SyleFen.Application.Services;

/// <summary>
/// Document insertion returns a response model rather than throwing for outcomes.
/// </summary>
public interface IDocumentService
{
    #region Insert

    /// <summary>
    /// ثبت سند.
    /// </summary>
    /// <param name="model">مدل.</param>
    /// <returns>پاسخ.</returns>
    Task<InsertDocumentResponseModel> Insert(InsertDocumentModel model);

    #endregion
}
