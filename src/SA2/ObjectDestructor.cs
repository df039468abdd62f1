/*
 * Schedules DestroyNow timeOut seconds after enabling or after each SetTimeout call, restarting
 * any pending timer, and cancels it on disable.
 */
using UnityEngine;

namespace SA2
{
	public class ObjectDestructor : MonoBehaviour
	{
		public float timeOut = 1.0f;

		void OnEnable ()
		{
			SetTimeout( timeOut );	
		}

		void OnDisable ()
		{
			CancelInvoke( "DestroyNow" );
		}

		public void SetTimeout (float time)
		{
			timeOut = time;

			CancelInvoke( "DestroyNow" );

			Invoke( "DestroyNow", timeOut );
		}

		public void DestroyNow ()
		{
			Pools.Release( gameObject );
		}
	}
}
