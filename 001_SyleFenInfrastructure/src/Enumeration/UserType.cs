/*
 * Numbers three user kinds from one; an unset zero value matches none.
 */
namespace SyleFen.Infrastructure.Enumeration
{
    public enum UserType
    {
        User = 1,
        Visitor =2,
        Person =3
    }
}
