/// <summary>
/// The player-level curve read from xml/levels: threshold(i) = A*(i+Z)^Pow + B*i + C.
/// </summary>
public class PlayerLevelsInfo
{
    public int levelAMod;
    public int levelBMod;
    public int levelCMod;
    public int levelZMod;
    public int levelPow;
}
