/*
 * Empty base for condition tasks with a MoveController agent, hidden by DoNotList.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace SA2
{
	[DoNotList]
	public class SA_ConditionTask : ConditionTask<MoveController>
	{

	}
}
