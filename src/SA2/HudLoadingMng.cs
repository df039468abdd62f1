namespace SA2
{
    /// <summary>
    /// The loading screen ("StageLoading", "cleanup"): once it starts, it loads the scene that
    /// SceneMgr.LoadAsyncAddScene kept for it.
    /// </summary>
    public class HudLoadingMng : HudMng
    {
        protected override void Start()
        {
            base.Start();
            SceneMgr.LoadSceneAsync();
        }
    }
}
