/*
 * Sets up the blade player's animation callbacks for each Mecanim state path, in the same pattern
 * as the axe class: start, timed, after-point and exit handlers. SetLocalMecanim adds evade-attack
 * and attack-chain timings on top of the base registrations. SetAttackCombo hooks combo start,
 * continuation and end into the same attack states at 0.2. The 0.1, 0.2 and 0.9 points match the
 * axe, while the evade and guard values differ from step to step.
 */
namespace SA2
{
	public class BladePlayerAnimation : PlayerAnimation
	{
		protected override void SetLocalMecanim ()
		{
			// Runs the inherited registrations first; everything after this adds blade entries.
			base.SetLocalMecanim();

			// The standing evade attack allows evade and guard from 0.8, sooner than the forward
			// and back variants at 0.9.
			states[ new [] {
					"Base Layer.Attack.Evade_Attack_S",
				}
			].Start( OnTransitionIn )
				.At( 0.9f, StartCommand )
				.After( 0.8f, QuickEvade )
				.After( 0.8f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			// Forward and back evades are grouped in one array, so they cannot be timed separately
			// here.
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
			
			// The first blade step waits until 0.6 for evade and guard, against 0.4 for the axe;
			// WarnAttack at 0.1 comes before StartCommand at 0.2.
			states[ new [] {
					"Base Layer.Attack.Attack_01_1",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.At( 0.1f, WarnAttack )
				.After( 0.6f, QuickEvade )
				.After( 0.6f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_01_2",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.After( 0.45f, QuickEvade )
				.After( 0.45f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_01_3",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.After( 0.63f, QuickEvade )
				.After( 0.63f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			// Steps 01_4 and 01_5 set only evade and guard timings, with no StartCommand.
			states[ new [] {
					"Base Layer.Attack.Attack_01_4",
				}
			].Start( OnTransitionIn )
				.After( 0.58f, QuickEvade )
				.After( 0.58f, QuickGuard )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_01_5",
				}
			].Start( OnTransitionIn )
				.After( 0.45f, QuickEvade )
				.After( 0.45f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_02_1",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.At( 0.1f, WarnAttack )
				.After( 0.56f, QuickEvade )
				.After( 0.56f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_02_2",
				}
			].Start( OnTransitionIn )
				.At( 0.2f, StartCommand )
				.After( 0.52f, QuickEvade )
				.After( 0.52f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_02_3",
				}
			].Start( OnTransitionIn )
				.After( 0.6f, QuickEvade )
				.After( 0.6f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;

			states[ new [] {
					"Base Layer.Attack.Attack_02_4",
				}
			].Start( OnTransitionIn )
				.After( 0.45f, QuickEvade )
				.After( 0.45f, QuickGuard )
				.TransitionOut( OnTransitionOut )
				;
		}

		protected override void SetAttackCombo ()
		{
			// Each chain has two ending states: one passes its own command and the other passes
			// the other chain's command (01_4 Attack1 and 01_5 Attack2; 02_3 Attack2 and 02_4
			// Attack1).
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
			
			// A ClearCombo on exit is paired with every EndCombo call.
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
