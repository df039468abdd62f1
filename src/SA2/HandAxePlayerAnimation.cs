/*
 * Registers hand-axe player behaviour on named animator state paths. Each attack and evade-attack
 * state gets entry and exit handlers and one threshold used by both QuickEvade and QuickGuard. The
 * states that do not end a combo also get StartCommand. SetAttackCombo adds the combo start,
 * middle and end calls on those same paths.
 */
using UnityEngine;

namespace SA2 {
	public class HandAxePlayerAnimation : PlayerAnimation {
		public HandAxePlayerAnimation() : base() { }

		/// <summary>
		/// Extends the base player setup, which runs first. Attack-state evade and guard thresholds
		/// here range from 0.42 on 02_1 to 0.63 on 02_3.
		/// </summary>
		protected override void SetLocalMecanim() {
			base.SetLocalMecanim();

			// In the side evade attack, StartCommand uses 0.9 while evade and guard use 0.8.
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

			// Only chain openers register WarnAttack; its 0.1 sits below StartCommand's 0.2 and
			// below the evade threshold of 0.46.
			states["Base Layer.Attack.Attack_01_1"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.At(0.1f, WarnAttack)
				.After(0.46f, QuickEvade)
				.After(0.46f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_2"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.51f, QuickEvade)
				.After(0.51f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_3"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.5f, QuickEvade)
				.After(0.5f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_4"]
				.Start(OnTransitionIn)
				.After(0.49f, QuickEvade)
				.After(0.49f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_01_5"]
				.Start(OnTransitionIn)
				.After(0.53f, QuickEvade)
				.After(0.53f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_1"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.At(0.1f, WarnAttack)
				.After(0.42f, QuickEvade)
				.After(0.42f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_2"]
				.Start(OnTransitionIn)
				.At(0.2f, StartCommand)
				.After(0.48f, QuickEvade)
				.After(0.48f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_3"]
				.Start(OnTransitionIn)
				.After(0.63f, QuickEvade)
				.After(0.63f, QuickGuard)
				.TransitionOut(OnTransitionOut);

			states["Base Layer.Attack.Attack_02_4"]
				.Start(OnTransitionIn)
				.After(0.6f, QuickEvade)
				.After(0.6f, QuickGuard)
				.TransitionOut(OnTransitionOut);
		}

		/// <summary>
		/// Attaches one 0.2 combo call per attack state: 01_1 and 02_1 call StartCombo, and 01_2,
		/// 01_3 and 02_2 call MidCombo.
		/// </summary>
		protected override void SetAttackCombo() {
			states["Base Layer.Attack.Attack_01_1"]
				.At(0.2f, () => StartCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_2"]
				.At(0.2f, () => MidCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_3"]
				.At(0.2f, () => MidCombo(Command.Attack1));

			// Both chains have two endings, each calling EndCombo and then ClearCombo on exit:
			// 01_4 and 02_4 pass Attack1, while 01_5 and 02_3 pass Attack2.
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
