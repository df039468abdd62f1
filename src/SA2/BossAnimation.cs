/*
 * Adds groggy and weak-point animation to monster animation. State paths are hashed once per
 * instance and played on layer 0 in response to groggy events and weak-point hold, hit and release
 * events. Entering any groggy state runs ClearAll.
 */
using UnityEngine;

namespace SA2
{
	public class BossAnimation : MonsterAnimation
	{
		/// <summary>
		/// Full-path hashes of the Base Layer names, so Play can jump straight to each state.
		/// </summary>
		protected int startGroggy_State = Animator.StringToHash( "Base Layer.StartGroggy" );
		protected int endGroggy_State = Animator.StringToHash( "Base Layer.EndGroggy" );

		protected int partHold_State = Animator.StringToHash( "Base Layer.Part_Hold" );
		protected int partHit_State = Animator.StringToHash( "Base Layer.Part_Hit" );
		protected int partRelease_State = Animator.StringToHash( "Base Layer.Part_Release" );
		
		protected override void SetMecanim ()
		{
			// Returns before base.SetMecanim, so no base or boss entries are registered until
			// initialised and while states or animator are missing.
			if (!initMecanim)
				return;
			if (states == null || animator == null)
				return;

			base.SetMecanim ();

			states[ new [] {
					"Base Layer.StartGroggy",
				}
			].TransitionIn( ClearAll );
			states[ new [] {
					"Base Layer.Groggy",
				}
			].TransitionIn( ClearAll )
			.TransitionIn( ShowWeakness )
				;
			
			states[ new [] {
					"Base Layer.EndGroggy",
				}
			].TransitionIn( ClearAll )
				;
		}

		protected void ShowWeakness ()
		{
			ShowBrakablePart( BreakParts.Weakness );
		}

		public override void StartGroggy ()
		{
			if (!owner.IsAlive)
				return;
			// ClearAll is not called here; it runs when the StartGroggy state is entered.
			StopBehaviourTree();
			animator.Play( startGroggy_State, 0 );
		}

		public override void EndGroggy ()
		{
			if (!owner.IsAlive)
				return;
			ClearAll ();
			animator.Play( endGroggy_State, 0 );
		}

		public override void Part_Hold (BreakablePart breakable_part)
		{
			base.Part_Hold (breakable_part);
			// Other parts get only the base handling; only Weakness switches the animation.
			switch (breakable_part.part) {
			case BreakParts.Weakness :
				animator.Play( partHold_State, 0 );
				break;
			}
		}

		public override void Part_Hit (BreakablePart breakable_part)
		{
			base.Part_Hit (breakable_part);
			switch (breakable_part.part) {
			case BreakParts.Weakness :
				animator.Play( partHit_State, 0 );
				break;
			}
		}

		public override void Part_Release ()
		{
			if (!owner.IsAlive)
				return;
			ClearAll ();
			animator.Play( partRelease_State, 0 );
		}
	}
}
