namespace SyleFen.Application.Services;

/// <summary>
/// Stores log entries in the caller's database through STP_API_InsertLog.
/// </summary>
public class AppLogger : BaseService<AppLogger>, IAppLogger
{
    public void Log(string description, string address)
    {
        CTX.Uow.Extra.Value.STP_API_InsertLog(CTX.SessionUser.Credential, description, address).GetAwaiter().GetResult();
    }
}
