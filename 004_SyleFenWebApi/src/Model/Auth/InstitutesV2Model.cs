/*
 * Carries the same token and ApplicationType as InstitutesModel, plus a code, a device code and
 * device info; every string starts empty.
 */
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.WebApi.Model.Auth
{
    public class InstitutesV2Model
    {
        public ApplicationType ApplicationType { get; set; }
        public string Code { get; set; } = "";
        public string ActivationToken { get; set; } = "";
        public string DeviceCode { get; set; } = "";
        public string DeviceInfo { get; set; } = "";
    }
}
