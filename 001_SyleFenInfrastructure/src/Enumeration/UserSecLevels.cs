/*
 * Numbers five user security levels from zero, so an unset value reads as Level0.
 */
namespace SyleFen.Infrastructure.Enumeration
{
    public enum UserSecLevels
    {
     
            Level0 =0,
            Level1 =1,
            Level2=2,
            Level3=3,
            Level4=4
        
    }
}
