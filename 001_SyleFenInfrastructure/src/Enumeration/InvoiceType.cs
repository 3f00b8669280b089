/*
 * Numbers six invoice kinds from one; an unset zero value matches none.
 */
namespace SyleFen.Infrastructure.Enumeration
{
    public enum InvoiceType
    {
       Sell = 1,
       Buy =2,
       ReturnSell =3,
       ReturnBuy=4,
       Havaleh=5,
       Resid=6
    }
}
