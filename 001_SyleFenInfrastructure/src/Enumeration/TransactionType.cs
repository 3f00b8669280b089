/*
 * Tells a transaction's direction: amount in is 1, amount out is 2.
 */
namespace SyleFen.Infrastructure.Enumeration
{
    public enum TransactionType
    {
        AmountIn = 1,
        AmountOut =2
        
    }
}
