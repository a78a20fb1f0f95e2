/// <summary>
/// Holds a world ID and a SwordInfo behind read-only properties.
/// </summary>
public class HookInfo 
{
    readonly int m_worldID;
    public int WorldID => m_worldID;
    SwordInfo m_swordInfo;
    public SwordInfo CurSwordInfo => m_swordInfo;
}
