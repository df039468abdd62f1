/*
 * Registers this object's position and rotation with the game manager as the respawn point
 * whenever a Player-tagged collider enters; with once set, only the first entry counts.
 */
using UnityEngine;

namespace SA2
{
	[RequireComponent(typeof(Collider))]
	public class RespawnTrigger : Trigger
	{
		protected Transform cachedTransform;

		public override void Init()
		{
			base.Init();
			cachedTransform = transform;
		}

		protected override bool OnTriggerEnter(Collider collider)
		{
			if (done)
				return false;

			if (collider.CompareTag("Player"))
			{
				gm.OnPlayerTriggerRespawnPoint(cachedTransform.position, cachedTransform.rotation);

				if (once)
					done = true;

				return true;
			}

			return false;
		}
	}
}
