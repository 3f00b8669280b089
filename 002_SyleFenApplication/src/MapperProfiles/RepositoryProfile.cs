using AutoMapper;

namespace SyleFen.Application.MapperProfiles;

/// <summary>
/// AutoMapper profile of the application layer; the services map nothing yet.
/// </summary>
public class RepositoryProfile : Profile
{
}
