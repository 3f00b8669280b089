/*
 * Program kinds, with the same names and values as CrmApplicationType.
 */
namespace SyleFen.Application.Models;

public enum OutProgramType
{
    JalvatecSoftware = 0,
    Web = 1,
    Android = 2,
    Api = 3,
    SyleFen = 4
}
