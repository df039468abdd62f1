/*
 * Action table manager for monsters; all of its behaviour comes from SDataActionMgr.
 */
namespace SA2
{
    public class SDataMonsterActionMgr : SDataActionMgr
    {

    }
}
