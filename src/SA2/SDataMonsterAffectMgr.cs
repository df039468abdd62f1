/*
 * Affect table manager for monsters; all of its behaviour comes from SDataAffectMgr.
 */
namespace SA2
{
    public class SDataMonsterAffectMgr : SDataAffectMgr
    {

    }
}
