/*
 * Animates monsters and couples their behaviour tree to the animator. Entering the neutral state
 * starts the tree, while stuns, back holds and played hit animations stop it. Hit chooses an
 * explosion or hit-step state and may turn the owner against the attack direction. Boss owners are
 * also untouchable in the wait, wake-up and summon states.
 */
using UnityEngine;

namespace SA2 {
	public class MonsterAnimation : CharacterAnimation {
		private bool isBoss;

		protected int wait_State = Animator.StringToHash("Base Layer.Wait");
		protected int wakeup_State = Animator.StringToHash("Base Layer.Wakeup");
		protected int summon_State = Animator.StringToHash("Base Layer.Summon");

		public MonsterAnimation() : base() { }

		/// <summary>
		/// Decides boss status from the owner's type before SetMecanim, so IsUntouchable needs no
		/// type check per call.
		/// </summary>
		public override void Init(MoveController move_controller) {
			base.Init(move_controller);
			if(owner != null && owner is BossController) {
				isBoss = true;
			}
			SetMecanim();
		}

		protected override void SetMecanim() {
			if(!initMecanim) {
				return;
			}
			if(states == null || animator == null) {
				return;
			}
			base.SetMecanim();
			states["Base Layer.Neutral"].TransitionIn(OnNeutralIn);
		}

		protected override void OnNeutralIn() {
			base.OnNeutralIn();

			StartBehaviourTree();
		}

		protected void StartBehaviourTree() {
			owner.StartBehaviourTree();
		}

		protected void StopBehaviourTree() {
			owner.StopBehaviourTree();
		}

		public override void Stun() {
			if(!owner.IsAlive) { return; }
			StopBehaviourTree();
			base.Stun();
		}

		public override void Back_Hold() {
			if(!owner.IsAlive) { return; }
			StopBehaviourTree();
			base.Back_Hold();
		}

		/// <summary>
		/// Example: hit_step 2 plays hit2_State and faces the owner against the attack, while
		/// hit_step 0 or less plays nothing unless the hit is an explosion.
		/// </summary>
		public override void Hit(Affect_Damage affect, int hit_step) {
			if(!owner.IsAlive) { return; }
			int state = 0;

			Vector3 dir = -affect.GetAttackDir();
			if(affect.GetAffectType() == AffectType.Explosion) {
				state = explode_State;
				if(dir != Vector3.zero) {
					owner.CachedTransform.forward = dir;
				}
			} else {
				if(hit_step <= 0) {
					return;
				}
				if(hit_step == 1) {
					state = hit1_State;
				} else if(hit_step == 2) {
					state = hit2_State;
					if(dir != Vector3.zero) {
						owner.CachedTransform.forward = dir;
					}
				} else if(hit_step >= 3) {
					state = hit3_State;
					if(dir != Vector3.zero) {
						owner.CachedTransform.forward = dir;
					}
				}

				// When IsHitting reports the chosen state, nothing is played; explosions never
				// reach this check.
				if(IsHitting(state)) {
					return;
				}
			}

			if(state != 0) {
				StopBehaviourTree();
				animator.Play(state, 0);
			} else {
				Debug.LogError("fail to play hit animation " + state, this);
			}
		}

		public override bool IsUntouchable() {
			if(isBoss) {
				AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
				if(info.fullPathHash == wakeup_State ||
					info.fullPathHash == wait_State ||
					info.fullPathHash == summon_State) {
					return true;
				}
			}
			return base.IsUntouchable();
		}
	}
}
