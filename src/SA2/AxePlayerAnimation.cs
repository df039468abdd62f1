/*
 * Registers the axe player's animation callbacks for each Mecanim state path: handlers for when a
 * state starts, at set points, after set points and when the animator leaves the state.
 * SetLocalMecanim lets the base class register first, then adds the evade attacks and both attack
 * chains with their command, warning and quick evade or guard timings. SetAttackCombo adds combo
 * tracking at 0.2 to the same attack state names, starting, continuing or ending a combo for
 * Attack1 or Attack2.
 */
namespace SA2
{
	public class AxePlayerAnimation : PlayerAnimation
	{
		protected override void SetLocalMecanim ()
		{
			// Base entries are registered before the axe-specific ones below.
			base.SetLocalMecanim();

			// The standing evade attack opens quick evade and guard at 0.8, earlier than the 0.9
			// used by the forward and back evades.
			states[ new [] {
					"Base Layer.Attack.Evade_Attack_S",
				}
			].Start( OnTransitionIn )
				.At( 0.9f, StartCommand )
				.After( 0.8f, QuickEvade )
				.After( 0.8f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			// One entry covers two state paths, so the forward and back evade attacks always share
			// the same timings.
			states[ new [] {
					"Base Layer.Attack.Evade_Attack_F",
					"Base Layer.Attack.Evade_Attack_B",
				}
			].Start( OnTransitionIn )
				.At( 0.9f, StartCommand )
				.After( 0.9f, QuickEvade )
				.After( 0.9f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;
			
			// Only the first step of each chain calls WarnAttack, at 0.1, before StartCommand at
			// 0.2; the At calls are written out of time order.
			states[ new [] {
					"Base Layer.Attack.Attack_01_1",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.At( 0.1f, WarnAttack )
				.After( 0.4f, QuickEvade )
				.After( 0.4f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_01_2",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.After( 0.38f, QuickEvade )
				.After( 0.38f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_01_3",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.After( 0.37f, QuickEvade )
				.After( 0.37f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_01_4",
				}
			].Start( OnTransitionIn )
				.After( 0.33f, QuickEvade )
				.After( 0.33f, QuickGuard )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_01_5",
				}
			].Start( OnTransitionIn )
				.After( 0.51f, QuickEvade )
				.After( 0.51f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_02_1",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.At( 0.1f, WarnAttack )
				.After( 0.44f, QuickEvade )
				.After( 0.44f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_02_2",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.After( 0.34f, QuickEvade )
				.After( 0.34f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			// Like 01_4 and 01_5, the later 02 steps add no StartCommand and set only evade and
			// guard timings.
			states[ new [] {
					"Base Layer.Attack.Attack_02_3",
				}
			].Start( OnTransitionIn )
				.After( 0.42f, QuickEvade )
				.After( 0.42f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_02_4",
				}
			].Start( OnTransitionIn )
				.After( 0.38f, QuickEvade )
				.After( 0.38f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;
		}

		protected override void SetAttackCombo ()
		{
			// StartCombo with Attack1 opens the 01 chain; 01_2 and 01_3 continue it, and 01_4 and
			// 01_5 end it, passing Attack1 and Attack2 respectively.
			states[ new [] {
					"Base Layer.Attack.Attack_01_1",
				}
			].At( 0.2f, () => { StartCombo( Command.Attack1 ); } );

			states[ new [] {
					"Base Layer.Attack.Attack_01_2",
				}
			].At( 0.2f, ()=> { MidCombo( Command.Attack1 ); } );

			states[ new [] {
					"Base Layer.Attack.Attack_01_3",
				}
			].At( 0.2f, ()=> { MidCombo( Command.Attack1 ); } );
			
			// Every state that calls EndCombo also runs ClearCombo when the animator leaves it, in
			// both chains.
			states[ new [] {
					"Base Layer.Attack.Attack_01_5",
				}
			].At( 0.2f, ()=> { EndCombo( Command.Attack2 ); } )
				.TransitionOut( ClearCombo )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_01_4",
				}
			].At( 0.2f, ()=> { EndCombo( Command.Attack1 ); } )
				.TransitionOut( ClearCombo )
				;
			
			states[ new [] {
					"Base Layer.Attack.Attack_02_1",
				}
			].At( 0.2f, ()=> { StartCombo( Command.Attack2 ); } );
			
			states[ new [] {
					"Base Layer.Attack.Attack_02_2",
				}
			].At( 0.2f, ()=> { MidCombo( Command.Attack2 ); } );
			
			states[ new [] {
					"Base Layer.Attack.Attack_02_3",
				}
			].At( 0.2f, ()=> { EndCombo( Command.Attack2 ); } )
				.TransitionOut( ClearCombo )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_02_4",
				}
			].At( 0.2f, ()=> { EndCombo( Command.Attack1 ); } )
				.TransitionOut( ClearCombo )
				;
		}
	}
}
