/// <summary>
/// One row of the MANUAL level table: progress target plus gold and XP rewards.
/// </summary>
public class AchievementLevel {

    public int progress;
    public int gold;
    public int xp;
}
