/*
 * Sets the enabled flag of the Collider on a target object when the state is entered and finishes
 * at once. The collider found then is kept in a field. On exit, if resetOnExit is true, the
 * collider is set to the inverse of enable rather than to its earlier state.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Physics)]
	[Tooltip("Enables/Disables a Collider on a GameObject. Optionally reset the Behaviour on exit - useful if you want the Collider to be active only while this state is active.")]
	public class EnableCollider : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject that owns the Behaviour.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[Tooltip("Set to True to enable, False to disable.")]
		public FsmBool enable;
		
		public FsmBool resetOnExit;
		
		private UnityEngine.Collider collider;
		
		public override void Reset()
		{
			this.gameObject = null;
			this.enable = true;
			this.resetOnExit = true;
		}
		
		public override void OnEnter()
		{
			this.DoEnableBehaviour(base.Fsm.GetOwnerDefaultTarget(this.gameObject));
			base.Finish();
		}
		
		private void DoEnableBehaviour(GameObject go)
		{
			if (!go)
			{
				// With no target nothing changes, and collider keeps whatever an earlier entry
				// stored, so OnExit still acts on that collider.
				return;
			}
			collider = go.GetComponent<Collider> ();
			
			if (collider) {
				collider.enabled = enable.Value;

			}
			else {
				LogWarning (" " + go.name + " missing collider: ");
			}
		}
		
		public override void OnExit()
		{
			if (!collider)
			{
				return;
			}
			
			if (this.resetOnExit.Value)
			{
				collider.enabled = !this.enable.Value;

			}
		}
		
		public override string ErrorCheck()
		{
			GameObject ownerDefaultTarget = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (ownerDefaultTarget == null)
			{
				// No error is reported when the target cannot be resolved in the editor; only a
				// resolved object without a Collider is flagged.
				return null;
			}
			
			Collider c = ownerDefaultTarget.GetComponent<Collider> ();
			
			return c ? null : "Collider missing";
		}
	}
}
