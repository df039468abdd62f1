/*
 * Shows the tip named by localKey when a Player-tagged collider enters, optionally filling the
 * local player's rage.
 */
using UnityEngine;

namespace SA2
{
	[RequireComponent(typeof(Collider))]
	public class TipTrigger : Trigger
	{
		public bool fillRage;
		public string localKey = string.Empty;

		protected override bool OnTriggerEnter(Collider collider)
		{
			if (done)
				return false;

			// An empty key disables the trigger entirely, and done stays false.
			if (localKey == string.Empty)
				return false;

			if (collider.CompareTag("Player"))
			{
				gm.ShowTip(localKey);

				if (fillRage && gm.LocalPlayer != null)
				{
					gm.LocalPlayer.Rage.FillRage();
				}

				if (once)
					done = true;

				return true;
			}

			return false;
		}
	}
}
