/*
 * Declares an empty public class that holds no members, state or behaviour.
 */
namespace SyleFen.Infrastructure;

public class InfrastructureMarker
{

}
