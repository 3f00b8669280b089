using SyleFen.Application.Interfaces;

namespace SyleFen.Application.Services;

/// <summary>
/// Gives a service the context that built it.
/// </summary>
public abstract class BaseService<T> where T : BaseService<T>
{
    protected IAppContext CTX { get; private set; } = null!;

    public T AddContext(IAppContext context)
    {
        CTX = context;
        return (T)this;
    }
}
