/*
 * Carries a device code, device info and a code; each string starts empty rather than null.
 */
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.WebApi.Model.Auth
{
    public class ActivationRequestModel
    {
        public string DeviceCode { get; set; } = "";
        public string DeviceInfo { get; set; } = "";
        public string Code { get; set; } = "";
    }
}
