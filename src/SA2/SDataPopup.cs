/*
 * Serializable popup timing records, each holding a popup type with its delay, duration and fade,
 * stored as an array on a SystemData_Base subclass.
 */
using System;
using UnityEngine;

namespace SA2
{
	#region SystemData_Popup

	[Serializable]
	public class SystemData_Popup : SystemData_Base 
	{
		[SerializeField]
		public SDataPopup[]	data;
	};

	[Serializable]
	public class SDataPopup
	{
		[SerializeField]
		public PopupType	Type;
		[SerializeField]
		public float		delay;
		[SerializeField]
		public float		duration;
		[SerializeField]
		public float		fade;

		public void Clear()
		{
		}
	}

	#endregion
}
