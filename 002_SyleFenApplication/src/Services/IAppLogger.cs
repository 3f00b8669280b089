namespace SyleFen.Application.Services;

public interface IAppLogger
{
    void Log(string description, string address);
}
