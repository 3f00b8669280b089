/*
 * API result codes with explicit numbers, where Ok is 0. Changing a number changes what any stored
 * or transmitted value maps to.
 */
namespace SyleFen.Application.Models
{
    public enum ApiStatusResponse
    {
        Ok = 0,
        Unauthorized = 1,
        HardwareLockNotFound = 2,
        HardwareLockDisable = 3,
        HardwareLockNotHealthy = 4,
        PersonNotFound = 5,
        Expired = 6,
        NotCompleted = 7,
        AttributeExist = 8,
        AttributeNotExist = 9,
        ProductNotFound = 10,
        RequestExist = 11
    }
}
