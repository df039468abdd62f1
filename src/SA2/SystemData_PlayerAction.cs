/*
 * Serializable player action data; it declares no members and carries only what SystemData_Action
 * provides.
 */
using System;

namespace SA2
{
	[Serializable]
	public class SystemData_PlayerAction : SystemData_Action
	{
	}
}
