/*
 * Configures the animator state paths of a dual player weapon. Every state gets entry and exit
 * handlers and a single threshold for QuickEvade and QuickGuard together, and all but the four
 * combo endings get a StartCommand threshold. SetAttackCombo layers start, middle and end combo
 * calls for the Attack1 and Attack2 chains onto those same paths.
 */
using UnityEngine;

namespace SA2 {
	public class DualPlayerAnimation : PlayerAnimation {
		public DualPlayerAnimation() : base() { }

		/// <summary>
		/// Calls the base setup before adding entries. The evade and guard thresholds differ per
		/// step, for example 0.74 on 01_1 but 0.51 on 01_5.
		/// </summary>
		protected override void SetLocalMecanim() {
			base.SetLocalMecanim();

			// StartCommand here uses 0.9 while evade and guard use 0.8, so the two thresholds are
			// set independently.
			states["Base Layer.Attack.Evade_Attack_S"]
				.Start(OnTransitionIn)
				.At(0.9f, StartCommand)
				.After(0.8f, QuickEvade)
				.After(0.8f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Evade_Attack_F", "Base Layer.Attack.Evade_Attack_B"]
				.Start(OnTransitionIn)
				.At(0.9f, StartCommand)
				.After(0.9f, QuickEvade)
				.After(0.9f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			// In each chain opener WarnAttack has a lower threshold (0.1) than StartCommand (0.2),
			// whatever the listing order.
			states["Base Layer.Attack.Attack_01_1"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.At(0.1f, WarnAttack)
				.After(0.74f, QuickEvade)
				.After(0.74f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_2"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.6f, QuickEvade)
				.After(0.6f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_3"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.72f, QuickEvade)
				.After(0.72f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_4"]
				.Start(OnTransitionIn)
				.After(0.74f, QuickEvade)
				.After(0.74f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_5"]
				.Start(OnTransitionIn)
				.After(0.51f, QuickEvade)
				.After(0.51f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_1"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.At(0.1f, WarnAttack)
				.After(0.51f, QuickEvade)
				.After(0.51f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_2"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.42f, QuickEvade)
				.After(0.42f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_3"]
				.Start(OnTransitionIn)
				.After(0.53f, QuickEvade)
				.After(0.53f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_4"]
				.Start(OnTransitionIn)
				.After(0.75f, QuickEvade)
				.After(0.75f, QuickGuard)
				.TransitionOut(OnTransitionOut);
		}

		/// <summary>
		/// Each attack state gets one combo call at 0.2: 01_1 and 02_1 start chains, and 01_2, 01_3
		/// and 02_2 continue them.
		/// </summary>
		protected override void SetAttackCombo() {
			states["Base Layer.Attack.Attack_01_1"]
				.At(0.2f, () => StartCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_2"]
				.At(0.2f, () => MidCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_3"]
				.At(0.2f, () => MidCombo(Command.Attack1));

			// 01_4 ends with Attack1 and 01_5 with Attack2, mirroring 02_3 (Attack2) and 02_4
			// (Attack1); each ending clears the combo on exit.
			states["Base Layer.Attack.Attack_01_4"]
				.At(0.2f, () => EndCombo(Command.Attack1))
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Attack_01_5"]
				.At(0.2f, () => EndCombo(Command.Attack2))
				.TransitionOut(ClearCombo);

			states["Base Layer.Attack.Attack_02_1"]
				.At(0.2f, () => StartCombo(Command.Attack2));
			states["Base Layer.Attack.Attack_02_2"]
				.At(0.2f, () => MidCombo(Command.Attack2));

			states["Base Layer.Attack.Attack_02_3"]
				.At(0.2f, () => EndCombo(Command.Attack2))
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Attack_02_4"]
				.At(0.2f, () => EndCombo(Command.Attack1))
				.TransitionOut(ClearCombo);
		}
	}
}
