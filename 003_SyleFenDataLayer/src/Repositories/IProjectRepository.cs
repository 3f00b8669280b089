using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;

/// <summary>
/// Project data contract; the list it returns is limited to what the connecting user's credential
/// can see.
/// </summary>
public interface IProjectRepository: IGenericRepository
{
    /// <summary>
    /// فعال های پروژه انتخابی نمایش فاز
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<Project>> STP_API_SelectProjects(CredentialModel credential);
}
