/*
 * Affect table manager for players; all of its behaviour comes from SDataAffectMgr.
 */
namespace SA2
{
    public class SDataPlayerAffectMgr : SDataAffectMgr
    {

    }
}
