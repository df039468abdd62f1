/*
 * Declares a fight mode that inherits everything from TrialMgr unchanged.
 */
using UnityEngine;

namespace SA2
{
	public class FightMgr : TrialMgr
    {
		
    }
}
