/*
 * Sets per-state callbacks for a glaive player on named animator paths. Every attack and
 * evade-attack state gets entry and exit handlers and one shared QuickEvade/QuickGuard threshold,
 * and all but the four combo-ending steps get StartCommand. SetAttackCombo then marks where the
 * Attack1 and Attack2 chains start, continue and end.
 */
using UnityEngine;

namespace SA2 {
	public class GlaivePlayerAnimation : PlayerAnimation {
		public GlaivePlayerAnimation() : base() { }

		/// <summary>
		/// Base player setup runs first. Here the attack-state evade and guard thresholds stay
		/// between 0.49 (01_2) and 0.65 (02_2 and 02_3).
		/// </summary>
		protected override void SetLocalMecanim() {
			base.SetLocalMecanim();

			states["Base Layer.Attack.Evade_Attack_S"]
				.Start(OnTransitionIn)
				.At(0.9f, StartCommand)
				.After(0.8f, QuickEvade)
				.After(0.8f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			// Forward and backward evade attacks share this entry, so both use 0.9 for
			// StartCommand, evade and guard.
			states["Base Layer.Attack.Evade_Attack_F", "Base Layer.Attack.Evade_Attack_B"]
				.Start(OnTransitionIn)
				.At(0.9f, StartCommand)
				.After(0.9f, QuickEvade)
				.After(0.9f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			// WarnAttack's 0.1 is lower than StartCommand's 0.2; only 01_1 and 02_1 register
			// WarnAttack.
			states["Base Layer.Attack.Attack_01_1"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.At(0.1f, WarnAttack)
				.After(0.6f, QuickEvade)
				.After(0.6f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_2"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.49f, QuickEvade)
				.After(0.49f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_3"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.63f, QuickEvade)
				.After(0.63f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_4"]
				.Start(OnTransitionIn)
				.After(0.62f, QuickEvade)
				.After(0.62f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_5"]
				.Start(OnTransitionIn)
				.After(0.58f, QuickEvade)
				.After(0.58f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_1"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.At(0.1f, WarnAttack)
				.After(0.55f, QuickEvade)
				.After(0.55f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_2"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.65f, QuickEvade)
				.After(0.65f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_3"]
				.Start(OnTransitionIn)
				.After(0.65f, QuickEvade)
				.After(0.65f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_4"]
				.Start(OnTransitionIn)
				.After(0.53f, QuickEvade)
				.After(0.53f, QuickGuard)
				.TransitionOut(OnTransitionOut);
		}

		/// <summary>
		/// Adds a combo call at 0.2 to each attack state: chains open at 01_1 and 02_1 and continue
		/// at 01_2, 01_3 and 02_2.
		/// </summary>
		protected override void SetAttackCombo() {
			states["Base Layer.Attack.Attack_01_1"]
				.At(0.2f, () => StartCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_2"]
				.At(0.2f, () => MidCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_3"]
				.At(0.2f, () => MidCombo(Command.Attack1));

			// The 01 chain ends at 01_4 with Attack1 or at 01_5 with Attack2, and the 02 chain
			// ends at 02_3 with Attack2 or at 02_4 with Attack1; all four run ClearCombo on exit.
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
