/*
 * Sets the timing for this class's attack and evade-attack states on top of the player bindings.
 * For each state it sets when commands reopen, when evade and guard may cancel it, and where combo
 * Start, Mid and End are reported. Early hits of each chain call StartCommand so the next attack
 * can be buffered; the last hits do not, so only evade or guard can cut them short.
 */
using UnityEngine;

namespace SA2
{
	public class TachiPlayerAnimation : PlayerAnimation
	{
		protected override void SetLocalMecanim()
		{
			base.SetLocalMecanim();

			// Evade attacks reopen commands and allow evade or guard cancels only from 0.8, or 0.9
			// for the forward and back versions.
			states["Base Layer.Attack.Evade_Attack_S"].Start(() => OnTransitionIn()).At(0.8f, () => StartCommand()).After(0.8f, () => QuickEvade()).After(0.8f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());

			states["Base Layer.Attack.Evade_Attack_F", "Base Layer.Attack.Evade_Attack_B"]
				.Start(() => OnTransitionIn()).At(0.9f, () => StartCommand()).After(0.9f, () => QuickEvade()).After(0.9f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());


			// The first hit of a chain warns at 0.1 and reopens commands at 0.2, so a reserved
			// attack can chain into the next state.
			states["Base Layer.Attack.Attack_01_1"].Start(() => OnTransitionIn()).At(0.2f, () => StartCommand()).At(0.1f, () => WarnAttack()).After(0.51f, () => QuickEvade()).After(0.51f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());
			states["Base Layer.Attack.Attack_01_2"].Start(() => OnTransitionIn()).At(0.2f, () => StartCommand()).After(0.49f, () => QuickEvade()).After(0.49f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());
			states["Base Layer.Attack.Attack_01_3"].Start(() => OnTransitionIn()).At(0.2f, () => StartCommand()).After(0.47f, () => QuickEvade()).After(0.47f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());
			// No StartCommand here, so attack input is dropped; EvadeTo and Guard set curCommand
			// directly, so QuickEvade and QuickGuard can still cancel after their marks.
			states["Base Layer.Attack.Attack_01_4"].Start(() => OnTransitionIn()).After(0.55f, () => QuickEvade()).After(0.55f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());
			states["Base Layer.Attack.Attack_01_5"].Start(() => OnTransitionIn()).After(0.52f, () => QuickEvade()).After(0.52f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());


			states["Base Layer.Attack.Attack_02_1"].Start(() => OnTransitionIn()).At(0.2f, () => StartCommand()).At(0.1f, () => WarnAttack()).After(0.55f, () => QuickEvade()).After(0.55f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());
			states["Base Layer.Attack.Attack_02_2"].Start(() => OnTransitionIn()).At(0.2f, () => StartCommand()).After(0.58f, () => QuickEvade()).After(0.58f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());
			states["Base Layer.Attack.Attack_02_3"].Start(() => OnTransitionIn()).After(0.57f, () => QuickEvade()).After(0.57f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());
			states["Base Layer.Attack.Attack_02_4"].Start(() => OnTransitionIn()).After(0.34f, () => QuickEvade()).After(0.34f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());

			// The parry attack allows an evade cancel from 0.6 but a guard only from 0.7.
			states["Base Layer.Parry_Attack"].Start(() => OnTransitionIn()).After(0.6f, () => QuickEvade()).After(0.7f, () => QuickGuard()).TransitionOut(() => OnTransitionOut());
		}

		/// <summary>
		/// Each hit reports its chain position at 0.2, and the final hits also clear the combo on
		/// exit. Attack_01_5 reports Attack2 and Attack_02_4 reports Attack1 as the ending command.
		/// </summary>
		protected override void SetAttackCombo()
		{
			states["Base Layer.Attack.Attack_01_1"].At(0.2f, () => StartCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_2"].At(0.2f, () => MidCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_3"].At(0.2f, () => MidCombo(Command.Attack1));
			states["Base Layer.Attack.Attack_01_4"].At(0.2f, () => EndCombo(Command.Attack1)).TransitionOut(() => ClearCombo());
			states["Base Layer.Attack.Attack_01_5"].At(0.2f, () => EndCombo(Command.Attack2)).TransitionOut(() => ClearCombo());

			states["Base Layer.Attack.Attack_02_1"].At(0.2f, () => StartCombo(Command.Attack2));
			states["Base Layer.Attack.Attack_02_2"].At(0.2f, () => MidCombo(Command.Attack2));
			states["Base Layer.Attack.Attack_02_3"].At(0.2f, () => EndCombo(Command.Attack2)).TransitionOut(() => ClearCombo());
			states["Base Layer.Attack.Attack_02_4"].At(0.2f, () => EndCombo(Command.Attack1)).TransitionOut(() => ClearCombo());
		}
	}
}
