/// <summary>
/// Game-wide values that the tables set when they load.
/// </summary>
public static class Define
{
    /// <summary>
    /// Highest level in the player table; SDataPlayerMgr raises it while reading the rows.
    /// </summary>
    public static int MaxPlayerLv = 0;
}
