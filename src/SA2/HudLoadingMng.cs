namespace SA2
{
    /// <summary>
    /// Adds no members; all behaviour comes from HudMng.
    /// </summary>
    public class HudLoadingMng : HudMng
    {
    }
}
