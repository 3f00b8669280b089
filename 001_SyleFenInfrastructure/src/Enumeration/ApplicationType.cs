/*
 * Numbers three application kinds from one, so the default zero matches none.
 */
namespace SyleFen.Infrastructure.Enumeration
{
    public enum ApplicationType
    {
        Wordpress =1,
        Android=2,
        Api=3
    }
}
