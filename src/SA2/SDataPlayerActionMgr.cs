/*
 * Action table manager for players; all of its behaviour comes from SDataActionMgr.
 */
namespace SA2
{
    public class SDataPlayerActionMgr : SDataActionMgr
    {

    }
}
