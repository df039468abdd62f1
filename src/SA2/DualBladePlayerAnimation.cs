/*
 * Attaches callbacks to named animator state paths for a dual-blade player. Every attack and
 * evade-attack state gets entry and exit handlers and one threshold shared by QuickEvade and
 * QuickGuard, and all but the four combo-ending steps also get a StartCommand threshold.
 * SetAttackCombo then adds combo bookkeeping to the same paths.
 */
using UnityEngine;

namespace SA2 {
	public class DualBladePlayerAnimation : PlayerAnimation {
		public DualBladePlayerAnimation() : base() { }

		/// <summary>
		/// Runs the base player setup first, then adds these entries; QuickEvade and QuickGuard
		/// always get equal thresholds here, so edit them together.
		/// </summary>
		protected override void SetLocalMecanim() {
			base.SetLocalMecanim();

			states["Base Layer.Attack.Evade_Attack_S"]
				.Start(OnTransitionIn)
				.At(0.8f, StartCommand)
				.After(0.8f, QuickEvade)
				.After(0.8f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			// One entry covers both forward and backward evade attacks, so they cannot get
			// different numbers without splitting the keys.
			states["Base Layer.Attack.Evade_Attack_F", "Base Layer.Attack.Evade_Attack_B"]
				.Start(OnTransitionIn)
				.At(0.9f, StartCommand)
				.After(0.9f, QuickEvade)
				.After(0.9f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			// Only the two chain openers register WarnAttack, at 0.1, which is below
			// StartCommand's 0.2 even though it is listed after it.
			states["Base Layer.Attack.Attack_01_1"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.At(0.1f, WarnAttack)
				.After(0.5f, QuickEvade)
				.After(0.5f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_2"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.34f, QuickEvade)
				.After(0.34f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_3"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.35f, QuickEvade)
				.After(0.35f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_4"]
				.Start(OnTransitionIn)
				.After(0.38f, QuickEvade)
				.After(0.38f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_5"]
				.Start(OnTransitionIn)
				.After(0.37f, QuickEvade)
				.After(0.37f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_1"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.At(0.1f, WarnAttack)
				.After(0.39f, QuickEvade)
				.After(0.39f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_2"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.36f, QuickEvade)
				.After(0.36f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_3"]
				.Start(OnTransitionIn)
				.After(0.52f, QuickEvade)
				.After(0.52f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_4"]
				.Start(OnTransitionIn)
				.After(0.45f, QuickEvade)
				.After(0.45f, QuickGuard)
				.TransitionOut(OnTransitionOut);
		}

		/// <summary>
		/// Adds one combo call at 0.2 per attack state: Attack1 opens at 01_1 and continues through
		/// 01_2 and 01_3, and Attack2 opens at 02_1 and continues through 02_2.
		/// </summary>
		protected override void SetAttackCombo() {
			states["Base Layer.Attack.Attack_01_1"]
				.At(0.2f, () => StartCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_2"]
				.At(0.2f, () => MidCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_3"]
				.At(0.2f, () => MidCombo(Command.Attack1));

			// Here the ending commands cross over: 01_5 ends with Attack1 and 01_4 with Attack2,
			// and every ending state runs ClearCombo on exit.
			states["Base Layer.Attack.Attack_01_5"]
				.At(0.2f, () => EndCombo(Command.Attack1))
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Attack_01_4"]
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
