/*
 * Serializable player affect data; it declares no members and carries only what SystemData_Affect
 * provides.
 */
using System;

namespace SA2
{
	[Serializable]
	public class SystemData_PlayerAffect : SystemData_Affect
	{
	}
}
