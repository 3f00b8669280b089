/*
 * Client application kinds, explicitly numbered 0 to 4, matching OutProgramType.
 */
namespace SyleFen.Application.Models;

public enum CrmApplicationType
{
    JalvatecSoftware = 0,
    Web = 1,
    Android = 2,
    Api = 3,
    SyleFen = 4
}
