/*
 * Pairs an activation token, empty by default, with an ApplicationType value.
 */
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.WebApi.Model.Auth
{
    public class InstitutesModel
    {
        public string ActivationToken { get; set; } = "";
        public ApplicationType ApplicationType { get; set; }
    }
}
