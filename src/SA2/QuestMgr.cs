/*
 * Declares a SinglePlayMgr subclass that adds no members.
 */
using UnityEngine;

namespace SA2
{
    public class QuestMgr : SinglePlayMgr
    {
        
    }
}
