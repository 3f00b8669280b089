namespace SyleFen.DataLayer;

/// <summary>
/// Empty class with no members; nothing in the data layer shown here uses it.
/// </summary>
public class Class1
{
}
