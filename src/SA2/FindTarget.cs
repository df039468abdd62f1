/*
 * A condition that keeps the agent's current target or picks the nearest living hostile within
 * detectDistance. It stores the target on the agent and in saveAs, and succeeds whenever a target
 * remains.
 */
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace SA2
{
	[Category("SA2/GameObject")]
	[Name("Find Target")]
	[Description("Find Target")]
	public class FindTarget : SA_ConditionTask
	{
		[BlackboardOnly]
		public BBParameter<GameObject> saveAs;
		public BBParameter<float> detectDistance = 5f;
		public float refreshTime = 3f;

		private float detectTime;


		protected override string info
		{
			get {
				return "Find Target ";
			}
		}

		protected override bool OnCheck ()
		{
			MoveController target = agent.TargetController;
			bool clear = false;

			if (target != null) {
				if (target.IsAlive) {
					// A living target is dropped once refreshTime has passed since it was set: set
					// at 10 with refreshTime 3, it clears at any check after 13. A detectTime of 0
					// never expires.
					if (detectTime > 0f) {
						if (Time.time - detectTime > refreshTime) {
							clear = true;
						}
					}
				} else {
					// A dead target is kept, and the check succeeds, until the agent's animation
					// is neutral.
					if (agent.CharacterAnimation.IsNeutral()) {
						clear = true;
					}
				}
			}

			if (clear) {
				target = null;
				ClearTarget();
			}

			if (target == null) {
				var minDist = float.MaxValue;
				var colliders = agent.GetHostiles( detectDistance.value );
				var i = 0;
				var amount = colliders.Length;

				for ( ; i < amount; i++) {
					var collider = colliders[i];
					var controller = collider.GetComponent<MoveController>();

					if (controller != null && controller.IsAlive) {

						// Squared distance keeps the same order without a square root: 3 and 4
						// units compare as 9 and 16.
						var dist = (agent.CachedTransform.position - controller.CachedTransform.position).sqrMagnitude;
						if (dist < minDist) {
							minDist = dist;
							target = controller;
						}
					}
				}

				if (target != null) {
					SetTarget(target);
				}
			}

			if (target != null) {
				return true;
			}

			return false;
		}

		protected void SetTarget (MoveController target_controller)
		{
			agent.SetTargetController(target_controller);
			saveAs.value = target_controller.gameObject;
			detectTime = Time.time;
		}

		protected void ClearTarget ()
		{
			agent.ClearTargetController();
			saveAs.value = null;
			detectTime = 0f;
		}
	}
}
