// Stand-in for the Mecanim Event System's MecanimEventManager: no animation events are loaded here, so a new level has nothing to drop.
public static class MecanimEventManager
{
    public static void OnLevelLoaded()
    {
    }
}
