/*
 * Drives a player character's Mecanim animator from input commands and reports the current
 * animation state back to gameplay code. SetCommand turns input into an immediate action (rage,
 * potion, guard, choice of evade step) or a reserved attack, and a reserved attack is accepted
 * only while the commandable window opened by StartCommand is open. State callbacks registered in
 * SetMecanim open and close that window and consume what was reserved, while per-frame Neutral and
 * Guard updates turn velocity into facing, movement and the Speed and RunAni values. Subclasses
 * supply their attack timings through SetLocalMecanim and SetAttackCombo.
 */
using UnityEngine;

namespace SA2
{
	public abstract class PlayerAnimation : CharacterAnimation
	{
		/// <summary>
		/// True only between StartCommand and the next ClearCommand or EndCommand; ReserveCommand
		/// ignores attack input while it is false.
		/// </summary>
		protected bool commandable;
		/// <summary>
		/// Pending command. Attacks arrive only through ReserveCommand, but Guard and the four step
		/// commands are written directly by SetCommand and EvadeTo, so they can land even while
		/// commandable is false.
		/// </summary>
		protected Command curCommand = Command.None;
		/// <summary>
		/// runAniTo is the target blend and curRunAni the smoothed value; the RunAniX and RunAniY
		/// getters move curRunAni toward runAniTo each time they are evaluated.
		/// </summary>
		protected Vector2 runAniTo = Vector2.zero;
		protected Vector2 curRunAni = Vector2.zero;

		/// <summary>
		/// Direction stored with a reserved command; SetCmdDirection uses it once at the next
		/// attack or evade state start and then zeroes it.
		/// </summary>
		protected Vector3 cmdDirection = Vector3.zero;
		protected float curSpeed;
		protected Vector3 velocity = Vector3.zero;

		/// <summary>
		/// Copied from owner in Reset; it decides whether SetLocalMecanim runs and whether
		/// UpdateForward turns the character.
		/// </summary>
		protected bool isLocal = true;
		/// <summary>
		/// Holds -1 while no gesture plays; PlayGesture stores the index and StopGesture restores
		/// -1.
		/// </summary>
		protected float gesture = -1;

		private int guard_State = Animator.StringToHash("Base Layer.Guard");
		private int forwardStep_State = Animator.StringToHash("Base Layer.Evade.ForwardStep");
		private int backStep_State = Animator.StringToHash("Base Layer.Evade.BackStep");
		private int leftStep_State = Animator.StringToHash("Base Layer.Evade.LeftStep");
		private int rightStep_State = Animator.StringToHash("Base Layer.Evade.RightStep");

		protected int defense0_State = Animator.StringToHash("Base Layer.Defense.Defense0");
		protected int defense1_State = Animator.StringToHash("Base Layer.Defense.Defense1");
		protected int defense2_State = Animator.StringToHash("Base Layer.Defense.Defense2");
		protected int defense3_State = Animator.StringToHash("Base Layer.Defense.Defense3");
		protected int defense4_State = Animator.StringToHash("Base Layer.Defense.Defense4");

		protected int partAttack_State = Animator.StringToHash("Base Layer.Part_Attack");
		/// <summary>
		/// Indexed by GetSpecialAniIndex() - 1 in StartPart_Attack, so special indices 1 through 6
		/// map onto these six entries.
		/// </summary>
		protected int[] specialPartAttack_State = new int[] {
			Animator.StringToHash("Base Layer.Special_Part_Attack1"),
			Animator.StringToHash("Base Layer.Special_Part_Attack2"),
			Animator.StringToHash("Base Layer.Special_Part_Attack3"),
			Animator.StringToHash("Base Layer.Special_Part_Attack4"),
			Animator.StringToHash("Base Layer.Special_Part_Attack5"),
			Animator.StringToHash("Base Layer.Special_Part_Attack6")
		};
		protected int gesture_State = Animator.StringToHash("Base Layer.Gesture");
		protected int usePotion_State = Animator.StringToHash("Base Layer.UsePotion");
		protected int revive_State = Animator.StringToHash("Base Layer.Revive");
		protected int pray_State = Animator.StringToHash("Base Layer.Pray");
		private int startRage_State = Animator.StringToHash("Base Layer.Rage");

		/// <summary>
		/// Creates the dagger once, parents it under the Weapon_R bone and hides it; nothing
		/// happens if the bone is missing or the dagger already exists.
		/// </summary>
		protected override void SetWeapons()
		{
			base.SetWeapons();
			Transform weaponR = Util.FindRecursively(cachedTrasform, "Weapon_R");
			if (weaponR != null)
			{
				if (subWeapon_R == null)
				{
					GameObject go = ResourcesMgr.LoadGameObject("Item/Dagger/Dagger_DragonTooth");

					if (go != null)
					{
						subWeapon_R = (GameObject)Instantiate(go);
						if (subWeapon_R != null)
						{
							Util.SetParent(weaponR, subWeapon_R.transform);
							subWeapon_R.SetActive(false);
						}
					}
					else
					{
						Debug.LogError("cant find dagger prefab", this);
					}
				}
			}
		}

		public override void Reset()
		{
			base.Reset();
			// isLocal must be copied before SetMecanim, which uses it to choose whether to add the
			// local-only bindings.
			isLocal = owner.IsLocal;
			SetMecanim();
			ClearCommand();
			ClearCombo();
			commandable = false;
			curSpeed = 0;
			gesture = -1;

			velocity = Vector3.zero;

			runAniTo = Vector2.zero;
			curRunAni = Vector2.zero;
			cmdDirection = Vector3.zero;
		}

		public override void Clear()
		{
			base.Clear();

			// Unloads the prefab path only when a dagger was created, pairing with the load in
			// SetWeapons.
			if (subWeapon_R != null)
			{
				ResourcesMgr.UnloadObject("Item/Dagger/Dagger_DragonTooth");
			}
		}

		protected override void SetMecanim()
		{
			if (initMecanim == false)
			{
				return;
			}
			if (states == null || animator == null)
			{
				return;
			}
			// Local bindings are added before base.SetMecanim and the shared ones after it;
			// SetAttackCombo runs last.
			if (isLocal)
			{
				SetLocalMecanim();
			}
			base.SetMecanim();

			states[() => gesture] = "Gesture";
			states[() => (int)curCommand] = "Command";
			states[() => isLocal] = "IsLocal";

			// Entering a defense, part attack, potion, revive or pray state drops any pending
			// command through ClearAll.
			states["Base Layer.Defense.Defense0", "Base Layer.Defense.Defense1", "Base Layer.Defense.Defense2", "Base Layer.Defense.Defense3", "Base Layer.Defense.Defense4"].TransitionIn(() => ClearAll());
			states["Base Layer.Part_Attack"].TransitionIn(() => ClearAll());
			states["Base Layer.Special_Part_Attack1", "Base Layer.Special_Part_Attack2", "Base Layer.Special_Part_Attack3",
				"Base Layer.Special_Part_Attack4", "Base Layer.Special_Part_Attack5", "Base Layer.Special_Part_Attack6"].TransitionIn(() => ClearAll());
			// OnGestureIn opens the command window, so after the 0.2 mark QuickEvade can cut the
			// gesture into whichever step EvadeTo stored; leaving the state restores the weapons
			// and gesture -1.
			states["Base Layer.Gesture"].TransitionIn(() => OnGestureIn()).After(0.2f, () => QuickEvade()).TransitionOut(() => StopGesture());
			states["Base Layer.UsePotion"].TransitionIn(() => ClearAll());
			// owner.StartRage runs when the animator leaves the Rage state, not when it enters it.
			states["Base Layer.Rage"].TransitionIn(() => ClearAll()).TransitionOut(() => StartRage());
			states["Base Layer.Revive"].TransitionIn(() => ClearAll());
			states["Base Layer.Pray"].TransitionIn(() => ClearAll());

			SetAttackCombo();
		}

		protected virtual void SetLocalMecanim()
		{
			states[() => curSpeed] = "Speed";
			// Position of the current run speed between walk and full run: with walk 2, run 5 and
			// current 3.5 this gives (3.5 - 2) / (5 - 2) = 0.5. A null owner yields 0.
			states[() => owner == null ? 0 : (owner.CurRunSpeed - owner.CurWalkSpeed) / (owner.runSpeed - owner.CurWalkSpeed)] = "RunSpeed";
			// Each evaluation moves curRunAni.x by a deltaTime * 2 fraction of the remaining gap
			// toward runAniTo.x (about 3% per frame at 60 fps) and snaps to it once the gap is
			// almost zero.
			states[() =>
			{
				if (Util.AlmostZero(curRunAni.x - runAniTo.x))
				{
					curRunAni.x = runAniTo.x;
				}
				else
				{
					curRunAni.x = Mathf.Lerp(curRunAni.x, runAniTo.x, Time.deltaTime * 2f);
				}
				return curRunAni.x;
			}] = "RunAniX";
			// Same smoothing as RunAniX, applied to the y axis.
			states[() =>
			{
				if (Util.AlmostZero(curRunAni.y - runAniTo.y))
				{
					curRunAni.y = runAniTo.y;
				}
				else
				{
					curRunAni.y = Mathf.Lerp(curRunAni.y, runAniTo.y, Time.deltaTime * 2f);
				}
				return curRunAni.y;
			}] = "RunAniY";

			states["Base Layer.Neutral"].Start(() => OnNeutralIn()).Update(() => UpdateNeutral());
			states["Base Layer.Guard"].Update(() => UpdateGuard());

			// Evade steps face the reserved direction and clear pending input on start, reopen
			// commands at the 0.3 mark, and on exit close them and stop movement through
			// EndCommand.
			states["Base Layer.Evade.ForwardStep", "Base Layer.Evade.BackStep", "Base Layer.Evade.LeftStep", "Base Layer.Evade.RightStep"]
				.Start(() => OnTransitionIn()).At(0.3f, () => StartCommand())
				.TransitionOut(() => OnTransitionOut()).Update(() => UpdateEvadeForward());
		}

		/// <summary>
		/// Returning to Neutral shows both weapons again (a gesture hides them), reopens the
		/// command window and clears the combo, so the next attack starts a new chain.
		/// </summary>
		protected override void OnNeutralIn()
		{
			base.OnNeutralIn();
			ShowMainWeapon("Both");
			StartCommand();
			ClearCombo();
		}

		/// <summary>
		/// Runs at the start of attack and evade states: turns toward the reserved or target
		/// direction, then discards the pending command.
		/// </summary>
		protected void OnTransitionIn()
		{
			SetCmdDirection();
			ClearAll();
		}

		protected void OnTransitionOut()
		{
			EndCommand();
		}

		public override void ClearAll()
		{
			base.ClearAll();
			ClearCommand();
		}

		/// <summary>
		/// A target direction wins over the reserved one, and a zero result leaves facing alone;
		/// the stored direction is zeroed either way, so it is used once.
		/// </summary>
		protected void SetCmdDirection()
		{
			Vector3 dir = ReviseTarget(cmdDirection);
			if (dir != Vector3.zero)
			{
				owner.CachedTransform.forward = dir;
			}
			cmdDirection = Vector3.zero;
		}

		protected void StartCommand()
		{
			ClearCommand();
			commandable = true;
		}

		public void EndCommand()
		{
			if (commandable)
			{
				commandable = false;
			}
			// Stop also sets curSpeed to 0, so leaving an attack or evade state halts movement.
			Stop();
		}

		protected void ClearCommand()
		{
			curCommand = Command.None;
			commandable = false;
		}

		protected void ReserveCommand(Vector3 dir, Command cmd)
		{
			if (commandable == false)
			{
				return;
			}
			cmdDirection = dir;
			curCommand = cmd;
		}

		/// <summary>
		/// None and Run cancel a held Guard; Guard stores the velocity and sets the command
		/// directly; an attack first tries a back attack and is reserved only if that fails and the
		/// window is open.
		/// </summary>
		public override void SetCommand(Vector3 vel, Command cmd)
		{
			switch (cmd)
			{
				case Command.None:
					if (curCommand == Command.Guard)
					{
						ClearCommand();
					}
					velocity = Vector3.zero;
					break;
				case Command.Run:
					if (curCommand == Command.Guard)
					{
						ClearCommand();
					}
					velocity = vel;
					break;
				case Command.Evade:
					// Only records which step to take; the step itself is played later by
					// QuickEvade from a state callback.
					EvadeTo(vel);
					break;
				case Command.Guard:
					velocity = vel;
					curCommand = Command.Guard;
					break;
				case Command.Attack1:
				case Command.Attack2:
					if (owner.TryBackAttack() == false)
					{
						ReserveCommand(vel, cmd);
					}
					break;
				case Command.Skill1:
					PlayRage();
					break;
				case Command.UsePotion:
					UsePotion();
					break;
				default:
					Debug.LogError("unhandled command " + cmd, this);
					break;
			}
		}
        protected void PlayRage()
        {
            if (!owner.IsAlive) return;
            if (IsUntouchable()) return;

            // Plays Rage from its start only with a full gauge; because the Rage state counts as
            // untouchable, repeated Skill1 input during it is ignored.
            if (owner.IsRageFull())
            {
                animator.Play(startRage_State, 0, 0);
            }
        }
        private void StartRage()
        {
            if (owner != null)
            {
                owner.StartRage();
            }
        }
        /// <summary>
        /// Faces the target if there is one, else the input velocity, else keeps the current
        /// facing. Turns over 140 degrees snap at once; smaller ones blend by deltaTime * 10 each
        /// frame.
        /// </summary>
        protected void UpdateForward()
		{
			if (isLocal == false)
			{
				return;
			}
			Vector3 to = velocity;
			if (owner.TargetController != null)
			{
				to = Util.GetFlatDirection(owner.CachedTransform.position, owner.TargetController.CachedTransform.position);
			}
			if (to == Vector3.zero)
			{
				to = owner.CachedTransform.forward;
			}

			float angle = Vector3.Angle(owner.CachedTransform.forward, to);
			if (angle > 140)
			{
				owner.CachedTransform.forward = to;
			}
			else
			{
				owner.CachedTransform.forward = Vector3.Lerp(owner.CachedTransform.forward, to, Time.deltaTime * 10);
			}
		}

		protected void UpdateEvadeForward()
		{
			// Evade states track the target only while aiming.
			if (owner.IsAiming() == false)
			{
				return;
			}
			UpdateForward();
		}

		protected virtual void UpdateNeutral()
		{
			// Any pending command, Guard included, suspends Neutral movement.
			if (curCommand != Command.None)
			{
				return;
			}
			if (IsNeutral() == false)
			{
				return;
			}
			
			UpdateForward();
			if (velocity == Vector3.zero)
			{
				// With no input, curSpeed decays by a deltaTime * 20 lerp step each frame until it
				// is 0.1 or less, then Stop sets it to 0; the run blend resets at once.
				if (curSpeed > 0.1f)
				{
					curSpeed = Mathf.Lerp(curSpeed, 0, Time.deltaTime * 20);
				}
				else
				{
					Stop();
				}
				runAniTo = Vector2.zero;
				curRunAni = Vector2.zero;
			}
			else
			{
				// Neutral movement uses full run speed, or 0.8 of walk speed while aiming.
				RunTo(velocity, 1f, 0.8f);
			}

			if (curCommand != Command.None && curCommand != Command.Guard)
			{
				EndCommand();
			}
		}

		/// <summary>
		/// Mirrors UpdateNeutral at 0.3 of either speed, without the pending-command checks.
		/// </summary>
		private void UpdateGuard()
		{
			if (!owner.IsAlive) return;

			UpdateForward();
			if (velocity == Vector3.zero)
			{
				if (curSpeed > 0.1f)
				{
					curSpeed = Mathf.Lerp(curSpeed, 0, Time.deltaTime * 20);
				}
				else
				{
					Stop();
				}
				runAniTo = Vector2.zero;
				curRunAni = Vector2.zero;
			}
			else
			{
				RunTo(velocity, 0.3f, 0.3f);
			}
		}

		/// <summary>
		/// Zero input falls back to the current facing, and a target overrides both.
		/// </summary>
		protected Vector3 ReviseTarget(Vector3 vel)
		{
			Vector3 dir = vel;
			if (dir == Vector3.zero)
			{
				dir = owner.CachedTransform.forward;
			}
			if (owner.TargetController != null)
			{
				dir = Util.GetFlatDirection(owner.CachedTransform.position, owner.TargetController.CachedTransform.position);
			}
			return dir;
		}

		/// <summary>
		/// While aiming, the flattened input is sorted into one of four strafe directions against
		/// the body axes, tested forward, back, left, right in that order. A unit input 60 degrees
		/// right of forward gives forward = 0.5, not above 0.5, and right = 0.866, above it, so
		/// runAniTo becomes (1, 0). Backward input also cuts speed to 0.7. Without aiming the blend
		/// is set straight to forward running.
		/// </summary>
		protected void RunTo(Vector3 vel, float ratio_normal, float ratio_aim)
		{
			if (owner.IsAiming())
			{
				Vector3 flatForward = Util.GetFlatVector3(owner.CachedTransform.forward);
				Vector3 flatRight = Util.GetFlatVector3(owner.CachedTransform.right);

				Vector3 flatVelocity = vel;
				flatVelocity.y = 0;
				flatVelocity.Normalize();

				float forward = Vector3.Dot(flatVelocity, flatForward);
				float right = Vector3.Dot(flatVelocity, flatRight);

				float power = 0.5f;
				float powerInv = 1f - power;

				runAniTo = Vector2.zero;
				if (forward > power) // go forward
				{
					runAniTo.y = 1;
				}
				else if (forward < -power) // go backward
				{
					runAniTo.y = -1;
					vel *= 0.7f;
				}
				else if (right < -powerInv) // go left
				{
					runAniTo.x = -1;
				}
				else if (right > powerInv) // go right
				{
					runAniTo.x = 1;
				}
				// runAniTo is zeroed before classifying, so only one axis is set here.
				runAniTo.Normalize();

				MoveTo(vel * owner.CurWalkSpeed * ratio_aim);
			}
			else
			{
				runAniTo = new Vector2(0, 1);
				curRunAni = new Vector2(0, 1);
				MoveTo(vel * owner.CurRunSpeed * ratio_normal);
			}
		}

		/// <summary>
		/// curSpeed works as a movement tier, 1 for aimed walking and 2 for running; IsRunning and
		/// the sound hooks compare against it.
		/// </summary>
		protected override void MoveTo(Vector3 move)
		{
			base.MoveTo(move);

			if (owner.IsAiming())
			{
				curSpeed = 1;
			}
			else
			{
				curSpeed = 2;
			}
		}

		protected override void Stop()
		{
			base.Stop();
			curSpeed = 0;
		}

		public override void OnDie()
		{
			base.OnDie();
			velocity = Vector3.zero;

			runAniTo = Vector2.zero;
			curRunAni = Vector2.zero;
			cmdDirection = Vector3.zero;
		}

		/// <summary>
		/// Plays the step chosen by EvadeTo from its start, unless already evading; attack and
		/// guard commands are ignored here.
		/// </summary>
		protected void QuickEvade()
		{
			if (!owner.IsAlive) return;
			if (IsEvading()) return;

			switch (curCommand)
			{
			case Command.ForwardStep:
				animator.Play(forwardStep_State, 0, 0);
				break;
			case Command.BackStep:
				animator.Play(backStep_State, 0, 0);
				break;
			case Command.LeftStep:
				animator.Play(leftStep_State, 0, 0);
				break;
			case Command.RightStep:
				animator.Play(rightStep_State, 0, 0);
				break;
			}
		}

		/// <summary>
		/// Thresholds are 0.8 and 0.2. A unit input at 45 degrees forward-right gives forward =
		/// 0.707, which fails 0.8, and right = 0.707, which passes 0.2, so RightStep is chosen.
		/// Zero input means BackStep. If no test passes, curCommand is left unchanged.
		/// </summary>
		private void EvadeTo(Vector3 to)
		{
			Vector3 flatForward = Util.GetFlatVector3(owner.CachedTransform.forward);
			Vector3 flatRight = Util.GetFlatVector3(owner.CachedTransform.right);
			Vector3 flatVelocity = Util.GetFlatVector3(to);

			if (flatVelocity == Vector3.zero)
			{
				cmdDirection = Vector3.zero;
				curCommand = Command.BackStep;
				return;
			}

			float forward = Vector3.Dot(flatVelocity, flatForward);
			float right = Vector3.Dot(flatVelocity, flatRight);

			float power = 0.8f;
			float powerInv = 1f - power;

			cmdDirection = Vector3.zero;

			if (forward > power) // go forward
			{
				curCommand = Command.ForwardStep;
			}
			else if (forward < -power) // go backward
			{
				curCommand = Command.BackStep;
			}
			else if (right < -powerInv) // go left
			{
				curCommand = Command.LeftStep;
			}
			else if (right > powerInv) // go right
			{
				curCommand = Command.RightStep;
			}
		}
       

        /// <summary>
        /// Enters Guard from its start when a guard command is pending and the character is not
        /// already guarding.
        /// </summary>
        protected void QuickGuard()
		{
			if (!owner.IsAlive) return;

			if (IsGuarding()) return;

			if (curCommand == Command.Guard)
			{
				animator.Play(guard_State, 0, 0);
			}
		}

		protected void WarnAttack()
		{
			owner.WarnAttack();
		}

		/// <summary>
		/// Sounds are filtered by curSpeed: idle plays only below 0.1, walk only above it.
		/// </summary>
		protected override void PlayIdle(string audio_id)
		{
			if (curSpeed < 0.1f)
			{
				PlaySound(audio_id);
			}
		}

		protected override void PlayWalk(string audio_id)
		{
			if (curSpeed > 0.1f)
			{
				PlaySound(audio_id);
			}
		}

		/// <summary>
		/// Only Weakness parts play an animation: special index 0 uses the generic part attack, and
		/// n uses specialPartAttack_State[n - 1].
		/// </summary>
		public override void StartPart_Attack(BreakablePart breakable_part)
		{
			base.StartPart_Attack(breakable_part);
			switch (breakable_part.part)
			{
			case BreakParts.Weakness:
				int ani_index = breakable_part.GetSpecialAniIndex();
				if (ani_index == 0)
				{
					animator.Play(partAttack_State, 0);
				}
				else
				{
					animator.Play(specialPartAttack_State[ani_index - 1], 0);
				}
				break;
			}
		}

		protected void EndPart_Attack()
		{
			if (owner != null)
			{
				owner.EndPart_Attack();
			}
		}

		protected void EndBack_Attack()
		{
			if (owner != null)
			{
				owner.EndBack_Attack();
			}
		}

		protected void StartCombo(Command cmd)
		{
			SetCombo(ComboType.Start, cmd);
		}

		protected void EndCombo(Command cmd)
		{
			SetCombo(ComboType.End, cmd);
		}

		protected void MidCombo(Command cmd)
		{
			SetCombo(ComboType.Mid, cmd);
		}

		/// <summary>
		/// A Start clears the previous chain before it is reported; a dead owner only has its combo
		/// cleared.
		/// </summary>
		protected virtual void SetCombo(ComboType combo_type, Command cmd)
		{
			if (owner == null)
			{
				return;
			}
			if (!owner.IsAlive)
			{
				ClearCombo();
				return;
			}

			if (combo_type == ComboType.Start)
			{
				ClearCombo();
			}
			owner.SetCombo(combo_type, cmd);
		}

		protected abstract void SetAttackCombo();

		public void ClearCombo()
		{
			if (owner != null)
			{
				owner.ClearCombo();
			}
		}

		/// <summary>
		/// Gestures are allowed only from Neutral while alive; the index is stored before Play, so
		/// the Gesture getter already returns it when the state starts.
		/// </summary>
		public override void PlayGesture(int gesture_index)
		{
			if (!owner.IsAlive) return;

			if (IsNeutral() == false)
			{
				return;
			}
			ClearAll();
			gesture = gesture_index;
			animator.Play(gesture_State, 0, 0);
		}

		/// <summary>
		/// Calls the base neutral entry directly, skipping this class's OnNeutralIn, so weapons are
		/// hidden instead of shown and the combo is left as it is.
		/// </summary>
		protected void OnGestureIn()
		{
			base.OnNeutralIn();
			HideMainWeapon("Both");
			StartCommand();
		}

		protected void StopGesture()
		{
			gesture = -1;
			ShowMainWeapon("Both");
		}

		public override void ForceAnimation(string state_name)
		{
			ClearAll();
			base.ForceAnimation(state_name);
		}

		public override void UsePotion()
		{
			if (!owner.IsAlive) return;

			if (IsNeutral() == false)
			{
				return;
			}
			// A request while the potion state is already playing is dropped, so it does not
			// restart.
			var state = animator.GetCurrentAnimatorStateInfo(0);
			if (state.fullPathHash == usePotion_State)
			{
				return;
			}
			animator.Play(usePotion_State, 0, 0);
		}

		public override void StopRage()
		{
			PlayWeaponAnimation("End,Both");
		}

		public override void Pray()
		{
			if (!owner.IsAlive) return;
			animator.Play(pray_State, 0, 0);
		}

		/// <summary>
		/// True for both aimed walking (1) and running (2).
		/// </summary>
		public override bool IsRunning()
		{
			if (curSpeed >= 1)
			{
				return true;
			}
			return false;
		}

		public override void Revive()
		{
			if (!owner.IsAlive) return;
			animator.Play(revive_State, 0);
		}

		public override bool IsEvading()
		{
			var state = animator.GetCurrentAnimatorStateInfo(0);
			if (state.fullPathHash == forwardStep_State ||
				state.fullPathHash == backStep_State ||
				state.fullPathHash == leftStep_State ||
				state.fullPathHash == rightStep_State)
			{
				return true;
			}
			return base.IsEvading();
		}

		public override bool IsGuarding()
		{
			var state = animator.GetCurrentAnimatorStateInfo(0);
			if (state.fullPathHash == guard_State)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Knockdown, revive, rage start and encounter states all count as untouchable before the
		/// base check is asked.
		/// </summary>
		public override bool IsUntouchable()
		{
			if (IsKnockdown()) return true;

			var state = animator.GetCurrentAnimatorStateInfo(0);
			if (state.fullPathHash == revive_State ||
				state.fullPathHash == startRage_State ||
				state.fullPathHash == encounter_State)
			{
				return true;
			}
			return base.IsUntouchable();
		}

		/// <summary>
		/// Tells whether a guard reaction of the requested level would be redundant. An exact match
		/// returns true; defense2, 3 and 4 also cover lower levels, while defense1 covers only
		/// itself. In defense3, a request for defense2 returns true, but one for defense4 returns
		/// false, so the stronger reaction plays.
		/// </summary>
		private bool IsDefensing(int defense_state)
		{
			var state = animator.GetCurrentAnimatorStateInfo(0);
			if (state.fullPathHash == defense_state)
			{
				return true;
			}
			if (state.fullPathHash == defense1_State)
			{
				if (defense_state == defense2_State ||
					defense_state == defense3_State ||
					defense_state == defense4_State)
				{
					return false;
				}
			}
			else if (state.fullPathHash == defense2_State)
			{
				if (defense_state == defense3_State ||
					defense_state == defense4_State)
				{
					return false;
				}
				return true;
			}
			else if (state.fullPathHash == defense3_State)
			{
				if (defense_state == defense4_State)
				{
					return false;
				}
				return true;
			}
			else if (state.fullPathHash == defense4_State)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Guarded hits choose a defense level: 0 or less plays Defense0 at once, and 1, 2, 3 to 9,
		/// and 10 or more map to Defense1 through Defense4. Explosions, guard levels from 2, and
		/// hit steps from 2 turn the character to the reversed attack direction. A reaction already
		/// covered by the current state is skipped.
		/// </summary>
		public override void Hit(Affect_Damage affect, int hit_step)
		{			
			if (!owner.IsAlive) return;

			ShowMainWeapon("Both");

			int hit_state = 0;
			Vector3 atkDir = -affect.GetAttackDir();
			if (affect.GetAffectType() == AffectType.Explosion)
			{
				hit_state = explode_State;
				if (atkDir != Vector3.zero)
				{
					owner.CachedTransform.forward = atkDir;
				}
			}
			else if (affect.IsGuarded())
			{
				int guardLevel = affect.GetGuardLevel();
				if (guardLevel <= 0)
				{
					animator.Play(defense0_State, 0, 0);
					return;
				}
				if (guardLevel == 1)
				{
					hit_state = defense1_State;
				}
				else if (guardLevel == 2)
				{
					hit_state = defense2_State;
					if (atkDir != Vector3.zero)
					{
						owner.CachedTransform.forward = atkDir;
					}
				}
				else if (3 <= guardLevel && guardLevel <= 9)
				{
					hit_state = defense3_State;
					if (atkDir != Vector3.zero)
					{
						owner.CachedTransform.forward = atkDir;
					}
				}
				else
				{
					hit_state = defense4_State;
					if (atkDir != Vector3.zero)
					{
						owner.CachedTransform.forward = atkDir;
					}
				}
				if (IsDefensing(hit_state))
				{
					return;
				}
			}
			else
			{
				// A hit_step of 0 or less plays no reaction.
				if (hit_step <= 0)
				{
					return;
				}
				if (hit_step == 1)
				{
					hit_state = hit1_State;
				}
				else if (hit_step == 2)
				{
					hit_state = hit2_State;
					if (atkDir != Vector3.zero)
					{
						owner.CachedTransform.forward = atkDir;
					}
				}
				else if (hit_step >= 3)
				{
					hit_state = hit3_State;
					if (atkDir != Vector3.zero)
					{
						owner.CachedTransform.forward = atkDir;
					}
				}
				if (IsHitting(hit_state))
				{
					return;
				}
			}

			if (hit_state != 0)
			{
				// Stored input velocity is cleared before the reaction plays.
				velocity = Vector3.zero;
				animator.Play(hit_state, 0);
			}
			else
			{
				Debug.LogError("fail to play hit animation " + hit_state);
			}
		}
	}	
}
