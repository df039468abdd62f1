/*
 * When a Player-tagged collider enters, asks the game manager to show the dialog at
 * showDialogIndex; indices of zero or below skip the dialog.
 */
using UnityEngine;

namespace SA2
{
	[RequireComponent(typeof(Collider))]
	public class ShowDialogTrigger : Trigger
	{
		public int showDialogIndex;

		protected override bool OnTriggerEnter(Collider collider)
		{
			if (done)
				return false;

			if (collider.CompareTag("Player"))
			{
				if (showDialogIndex > 0) gm.ShowDialog(showDialogIndex);

				if (once)
					done = true;

				return true;
			}

			return false;
		}
	}
}
