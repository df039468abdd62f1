/// <summary>
/// Which player value the PlayMaker action DefineSetPlayer reads.
/// </summary>
public enum AnimusPlayerType
{
    Coin,
    Gem,
    Level,
    MemoryShard,
}
