/*
 * Turns the Collider on a target object on or off when the state is entered, then cycles its
 * UIButton component off and on. It can also set the collider back to the opposite setting when
 * the state exits. The collider and button found on enter are kept in fields so OnExit acts on the
 * same components.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("Enables/Disables a UIButton on a GameObject. Optionally reset the Behaviour on exit - useful if you want the UIButton to be active only while this state is active.")]
	public class EnableButton : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject that owns the Behaviour.")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("Set to True to enable, False to disable.")]
		public FsmBool enable;

		public FsmBool resetOnExit;

		private UnityEngine.Collider collider;
		private UIButton button;

		public override void Reset()
		{
			this.gameObject = null;
			this.enable = true;
			this.resetOnExit = true;
		}

		public override void OnEnter()
		{
			// The action finishes right away, but OnExit still runs when the state is left, so
			// resetOnExit takes effect.
			this.DoEnableBehaviour(base.Fsm.GetOwnerDefaultTarget(this.gameObject));
			base.Finish();
		}

		private void DoEnableBehaviour(GameObject go)
		{
			if (!go)
			{
				return;
			}
			collider = go.GetComponent<Collider> ();

			if (collider) {
				collider.enabled = enable.Value;
				button = go.GetComponent<UIButton> ();
				if(button != null) {
					// Disabling and then re-enabling the UIButton makes Unity run its OnDisable
					// and OnEnable callbacks after the collider change.
					button.enabled = false;
					button.enabled = true;
				}
				else {
					LogWarning (" " + go.name + " missing UIButton: ");
				}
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
				// This restores by inverting enable rather than saving the old state, so a
				// collider that was already in the requested state ends up flipped on exit.
				collider.enabled = !this.enable.Value;
				if (button) {
					button.enabled = false;
					button.enabled = true;
				}
			}
		}

		public override string ErrorCheck()
		{
			GameObject ownerDefaultTarget = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (ownerDefaultTarget == null)
			{
				// With no target at edit time there is nothing to check, so no error is reported.
				return null;
			}

			Collider c = ownerDefaultTarget.GetComponent<Collider> ();

			return c ? null : "Collider missing";
		}
	}
}
