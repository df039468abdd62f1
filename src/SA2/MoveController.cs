/*
 * Base component for a character in a Photon-networked Unity game. It holds the HP, Status,
 * CharacterAnimation and Ability references, a list of running affects, a dictionary of tracked
 * actions, and the back-attack and part-attack pairings between two controllers. Init has to run
 * before most members are used, because it fills gm, the cached transform and collider, and the
 * sub-components; Reset, reached through OnSpawn, puts a reused instance back to a clean state.
 * Incoming effects arrive as Affect objects through AddAffect, damage goes through ApplyDamage and
 * OnDamage, and a death runs OnDie, then Die, then Destruct. Destruct either decays the body or
 * explodes it through gm.Explosive, and OnEnd finally hands the object back to the spawner.
 * Can_SendMessage returns false here, so every branch it guards takes its local path.
 */
namespace SA2
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	/// <summary>
	/// Init looks up the required HP, and OnDamage, OnDie, OnBack_Hold and StartDecay then use it
	/// without a null check.
	/// </summary>
	[RequireComponent(typeof(HP))]
	public class MoveController : Photon.MonoBehaviour
	{
		// effects
		public GameObject audioPrefab;
		public GameObject pickupEffectPrefab;

		// references
		public float viewHeight;
		/// <summary>
		/// Cosine of backAttackAngle, computed once in Init. With the default 30 degrees it is
		/// about 0.866, and a later change to backAttackAngle has no effect until Init runs again.
		/// </summary>
		protected float backAttackCos;
		protected GameMgr gm;
		protected CharacterAnimation characterAnimation;
		protected CharacterController characterController;
		protected Ability ability;
		protected SDataItem weaponData;
		/// <summary>
		/// Base value that TryGuard adds its skill bonus to while guarding.
		/// </summary>
		protected int guardLevel;
		protected HP hp;
		protected Status status;
		protected float curWalkSpeed;
		protected float curRunSpeed;
		protected Transform cachedTransform;
		protected Collider cachedCollider;
		protected GameObject cachedObject;
		/// <summary>
		/// Action definitions by name. SetActionDatas empties it here, and GetActionData reads it.
		/// </summary>
		protected Dictionary<string, SDataAction> actionDatas = new Dictionary<string, SDataAction>();
		/// <summary>
		/// Running actions by name, filled through AddManagedAction. StartBodyAction refuses a name
		/// that is already present, and Reset and OnDie destroy everything in it.
		/// </summary>
		protected Dictionary<string, ActionBase> managedActions = new Dictionary<string, ActionBase>();
		/// <summary>
		/// Affects that were applied and have not finished yet; UpdateAffects ticks them every
		/// frame.
		/// </summary>
		protected List<Affect> affects = new List<Affect>();

		// parry, back attack
		public float guardAngle = 90;
		public float parryAngle = 90f;
		public float backAttackAngle = 30f;

		// spawn
		protected Spawner spawner;

		protected ElementType elementType = ElementType.None;
		protected AbnormalType abnormalType = AbnormalType.None;
		protected int level = -1;
		/// <summary>
		/// Set by Move and consumed in Update. A zero velocity means no movement and no gravity
		/// either.
		/// </summary>
		protected Vector3 velocity = Vector3.zero;

		public float walkSpeed = 3.5f;
		public float runSpeed = 8.0f;

		// attack section
		protected bool isLocal = true;
		/// <summary>
		/// Mirrors the last state passed to gm.SetControllerCollider, so SetContollerCollider only
		/// calls gm on a change. It starts as enabled.
		/// </summary>
		private bool enableControllerCollider = true;
		protected MoveController targetController;
		protected MoveController partAttackBy;
		protected BreakablePart partAttackTo;
		/// <summary>
		/// backAttackBy is set on the held victim by OnBack_Hold, and backAttackTo on the attacker
		/// by StartBack_Attack. Either one makes IsBackAttacking true, which blocks damage, new
		/// back or part attacks, and gestures.
		/// </summary>
		protected MoveController backAttackBy;
		protected MoveController backAttackTo;

		// auto aim
		protected Transform centerDummy;

		// ui
		protected Transform hpGaugeDummy;

		public CharacterAnimation CharacterAnimation { get { return characterAnimation; } }
		public Ability Ability { get { return ability; } }
		public ItemType Weapon_Type
		{
			get
			{
				// Only values strictly between None and MaxWeapon count as a weapon type. Anything else
				// returns None.
				if (weaponData != null && weaponData.Type > ItemType.None && weaponData.Type < ItemType.MaxWeapon)
				{
					return weaponData.Type;
				}

				return ItemType.None;
			}
		}
		public ElementType ElementType { get { return elementType; } }
		public AbnormalType AbnormalType { get { return abnormalType; } }
		public int Level { get { return level; } }

		public HP HP { get { return hp; } }
		public bool IsAlive { get { return hp == null ? false : hp.IsAlive; } }

		public Status Status { get { return status; } }

		public float CurWalkSpeed { get { return curWalkSpeed; } }
		public float CurRunSpeed { get { return curRunSpeed; } }

		public Transform CachedTransform { get { return cachedTransform; } }
		public Collider CachedCollider { get { return cachedCollider; } }

		public bool IsLocal { get { return isLocal; } set { isLocal = value; } }

		public Spawner GetSpawner { get { return spawner; } }

		public MoveController TargetController { get { return targetController; } }
		public MoveController PartAttackBy { get { return partAttackBy; } }
		public BreakablePart PartAttackTo { get { return partAttackTo; } }
		public bool IsPartAttacking { get { return partAttackBy != null || partAttackTo != null ? true : false; } }
		public MoveController BackAttackBy { get { return backAttackBy; } }
		public MoveController BackAttackTo { get { return backAttackTo; } }
		public bool IsBackAttacking { get { return backAttackBy != null || backAttackTo != null ? true : false; } }

		public Transform CenterDummy { get { return centerDummy; } }
		public Transform HPGaugeDummy { get { return hpGaugeDummy; } }

		/// <summary>
		/// Holds the slash death effect between Destruct and SlashBody, which detaches it from the
		/// body before the explosion.
		/// </summary>
		private GameObject slashEffect;
		public GameObject cutEffectPrefab;
		public GameObject slashEffectPrefab;
		public GameObject blastEffectPrefab;

		/// <summary>
		/// This class never assigns these skill effect prefabs. When one is set, OnDestroy unloads
		/// the matching SkillEffect resource.
		/// </summary>
		protected GameObject berserkerEffectPrefab;
		/// <summary>
		/// Live berserker effect instance. CheckIfBerserker creates or releases it, and whether it
		/// is null tells if one is showing.
		/// </summary>
		protected GameObject berserkerEffect;

		protected GameObject addGuardEffectPrefab;
		/// <summary>
		/// Non-null from StartGuardSkill until EndGuardSkill, and TryGuard does not roll the guard
		/// bonus again in the meantime.
		/// </summary>
		protected GameObject addGuardEffect;

		protected GameObject extraLifeEffectPrefab;

		/// <summary>
		/// Falls back to level 1 when there is no GameMgr.
		/// </summary>
		public int QuestLevel
		{
			get
			{
				if (gm != null)
				{
					return gm.questLevel;
				}

				return 1;
			}
		}

		/// <summary>
		/// Light setup that only fills gm, spawner and the cached transform, object and collider.
		/// It skips HP, Status, animation, ability and action data, so members that need those must
		/// not be used after SimpleInit alone.
		/// </summary>
		public virtual void SimpleInit(Spawner spawner)
		{
			gm = GameMgr.Instance;

			this.spawner = spawner;
			cachedTransform = this.transform;
			cachedObject = this.gameObject;
			cachedCollider = GetComponent<Collider>();
		}

		/// <summary>
		/// Full setup. HP and Status are initialized first, then action data and ability through
		/// the virtual setters, then CharacterAnimation, each only when its component exists. The
		/// Center and HP gauge dummies are searched by name only if they are not already assigned.
		/// </summary>
		public virtual void Init(Spawner spawner)
		{
			gm = GameMgr.Instance;

			this.spawner = spawner;
			backAttackCos = Mathf.Cos(backAttackAngle * Mathf.Deg2Rad);
			cachedTransform = this.transform;
			cachedObject = this.gameObject;
			cachedCollider = GetComponent<Collider>();

			hp = GetComponent<HP>();
			if (hp != null)
			{
				hp.Init(this);
			}

			status = GetComponent<Status>();
			if (status != null)
			{
				status.Init(this);
			}

			SetActionDatas();
			SetAbility();
			curWalkSpeed = walkSpeed;

			characterAnimation = GetComponentInChildren<CharacterAnimation>();
			if (characterAnimation != null)
			{
				characterAnimation.Init(this);
			}

			characterController = GetComponent<CharacterController>();
			if (characterController != null)
			{
				// A 0.05 skin width keeps the CharacterController's contact offset small.
				characterController.skinWidth = 0.05f;
			}

			if (centerDummy == null)
			{
				centerDummy = Util.FindRecursively(cachedTransform, "Center");
			}

			if (hpGaugeDummy == null)
			{
				hpGaugeDummy = Util.FindRecursively(cachedTransform, "HPGauge_Dummy");
			}

			// Shares one instance of audioPrefab per prefab name under a root object named Sounds.
			// The root is found or created, and a child is instantiated only when none with the
			// prefab's name exists, so later controllers using the same prefab reuse the first
			// instance.
			if (audioPrefab != null)
			{
				GameObject sounds_go = GameObject.Find("Sounds");
				if (sounds_go == null)
				{
					sounds_go = new GameObject("Sounds");
				}

				if (sounds_go != null)
				{
					string controller_name = audioPrefab.name;
					Transform controller_tm = sounds_go.transform.Find(controller_name);
					if (controller_tm == null)
					{
						GameObject controller_go = GameObject.Instantiate(audioPrefab) as GameObject;
						if (controller_go != null)
						{
							controller_go.name = controller_name;
							controller_go.transform.parent = sounds_go.transform;

							AudioController audio_controller = (AudioController)controller_go.GetComponent<AudioController>();
							if (audio_controller != null)
							{
								// The shared audio instance frees its clips when it is destroyed.
								audio_controller.UnloadAudioClipsOnDestroy = true;
							}
							else
							{
								Debug.LogError("cant find audio controller", this);
							}
						}
					}
				}
				else
				{
					Debug.LogError("cant find sounds gameobject", this);
				}
			}

			// Each effect prefab that is set gets registered with Pools before its first use.
			if (pickupEffectPrefab != null)
			{
				Pools.AddToPool(pickupEffectPrefab);
			}

			if (cutEffectPrefab != null)
			{
				Pools.AddToPool(cutEffectPrefab);
			}

			if (slashEffectPrefab != null)
			{
				Pools.AddToPool(slashEffectPrefab);
			}

			if (blastEffectPrefab != null)
			{
				Pools.AddToPool(blastEffectPrefab);
			}
		}

		/// <summary>
		/// Drops the prefab references and unloads any skill effect resources that were loaded. It
		/// empties the affect, action and action-data collections without calling Stop or Destroy
		/// on their items, clears the materials, and returns the Ability to AbilityCalculator as
		/// the counterpart of SetAbility.
		/// </summary>
		protected virtual void OnDestroy()
		{
			pickupEffectPrefab = null;

			cutEffectPrefab = null;
			slashEffectPrefab = null;
			blastEffectPrefab = null;

			if (characterAnimation != null)
			{
				characterAnimation.Clear();
			}

			if (berserkerEffectPrefab != null)
			{
				// The resource path is SkillEffect/ followed by the enum name, for example
				// SkillEffect/Berserker.
				string resource_name = Util.AppendString("SkillEffect/" + SkillType.Berserker);
				ResourcesMgr.UnloadObject(resource_name);
				berserkerEffectPrefab = null;
			}

			if (addGuardEffectPrefab != null)
			{
				string resource_name = Util.AppendString("SkillEffect/" + SkillType.AddGuardLevel);
				ResourcesMgr.UnloadObject(resource_name);
				addGuardEffectPrefab = null;
			}

			if (extraLifeEffectPrefab != null)
			{
				string resource_name = Util.AppendString("SkillEffect/" + SkillType.AutoRecovery);
				ResourcesMgr.UnloadObject(resource_name);
				extraLifeEffectPrefab = null;
			}

			audioPrefab = null;
			pickupEffectPrefab = null;

			affects.Clear();
			managedActions.Clear();
			actionDatas.Clear();

			Util.ClearMaterial(this.gameObject);

			AbilityCalculator.RefundAbilityVariable(ability);
		}

		/// <summary>
		/// Returns a reused instance to a fresh state. CancelInvoke drops any pending
		/// EndGuardSkill, ReleaseFatal, SlashBody and OnEnd calls. The sub-components then reset,
		/// running actions are destroyed, affects are stopped, the attack pairings are cleared, the
		/// guard effect is released and the velocity is zeroed.
		/// </summary>
		public virtual void Reset()
		{
			this.CancelInvoke();

			ClearTargetController();

			if (hp != null)
			{
				hp.Reset();
			}

			if (status != null)
			{
				status.Reset();
			}

			if (characterAnimation != null)
			{
				characterAnimation.Reset();
			}

			ClearManagedActions();
			ClearAffects();

			// attack section
			partAttackBy = null;
			partAttackTo = null;
			backAttackBy = null;
			backAttackTo = null;

			// skill
			EndGuardSkill();

			// move
			Move(Vector3.zero);
		}

		/// <summary>
		/// isLocal is assigned before Reset, so anything Reset reaches already sees the new
		/// ownership.
		/// </summary>
		public virtual void OnSpawn(bool is_local)
		{
			isLocal = is_local;

			Reset();
		}

		public virtual void OnDespawn()
		{
		}

		public virtual void SetDetectDistance(float detect_distance)
		{
		}

		#region Ability

		/// <summary>
		/// Takes an Ability from AbilityCalculator the first time and only clears it on later
		/// calls. One object therefore serves the controller across repeated Init calls until
		/// OnDestroy refunds it.
		/// </summary>
		protected virtual void SetAbility()
		{
			if (ability == null)
			{
				ability = AbilityCalculator.GetAbilityVariable();
			}
			else
			{
				ability.Clear();
			}
		}

		protected virtual void SetActionDatas()
		{
			// clear
			actionDatas.Clear();
		}

		/// <summary>
		/// For each action data that names an affect, looks that affect up through GetAffectData
		/// and calls Init on it. Entries with an empty AffectName are skipped, and the base
		/// GetAffectData returns null, so nothing is initialized without an override.
		/// </summary>
		protected void SetAffectDatas()
		{
			// 현재 attack datas에 있는 affect들을 추출해서 세팅
			Dictionary<string, SDataAction>.ValueCollection.Enumerator ardata_itr = actionDatas.Values.GetEnumerator();
			while (ardata_itr.MoveNext())
			{
				if (ardata_itr.Current.AffectName != string.Empty)
				{
					SDataAffect affect_data = GetAffectData(ardata_itr.Current.AffectName);
					if (affect_data != null)
					{
						affect_data.Init();
					}
				}
			}
		}

		/// <summary>
		/// Logs an error and returns null for an unknown name; PlayAction and StartBodyAction check
		/// for that null.
		/// </summary>
		public SDataAction GetActionData(string name)
		{
			SDataAction action_data = null;
			if (actionDatas.TryGetValue(name, out action_data) == false)
			{
				Debug.LogError("cant find action data " + name);
			}

			return action_data;
		}
		#endregion

		#region TargetController
		public virtual void SetTargetController(MoveController target)
		{
			if (targetController == target)
			{
				return;
			}

			targetController = target;
		}

		public void ClearTargetController()
		{
			targetController = null;
		}

		public virtual bool IsAiming()
		{
			return false;
		}
		#endregion

		#region affect
		/// <summary>
		/// Affects run first, then the CharacterController moves by velocity times the frame time.
		/// </summary>
		protected virtual void Update()
		{
			UpdateAffects();

			// update controller position
			if (characterController != null)
			{
				Vector3 cur_velocity = velocity;
				if (cur_velocity != Vector3.zero)
				{
					// Gravity is added only while a velocity is set. A velocity of (2, 0, 0) moves
					// the controller by (2, -9.8, 0) times deltaTime this frame, but after
					// Move(Vector3.zero) it does not move at all.
					cur_velocity.y -= 9.8f; // 중력
				}

				characterController.Move(cur_velocity * Time.deltaTime);
			}
		}

		/// <summary>
		/// Loops over a copy of affects because RemoveAffect changes the list during the loop.
		/// Apply returning true means the affect has finished, so it is stopped and removed.
		/// </summary>
		protected void UpdateAffects()
		{
			// run affects
			List<Affect> items = new List<Affect>(affects);
			int affect_count = items.Count;
			for (int i = 0; i < affect_count; ++i)
			{
				Affect affect = items[i];
				bool result = affect.Apply();
				if (result == true)
				{
					RemoveAffect(affect);
				}
			}
		}

		/// <summary>
		/// A dead target accepts only Groggy affects. The affect is applied once right away. If
		/// Apply already reports it finished, it is stopped and never stored; otherwise it stays in
		/// affects for UpdateAffects. Either way the replication below still runs.
		/// </summary>
		public void AddAffect(Affect affect)
		{
			// HP가 0일때는 그로기 데미지만 먹도록
			if (IsAlive == false)
			{
				if (affect.GetAffectType() != AffectType.Groggy)
				{
					return;
				}
			}

			// apply
			bool result = affect.Apply();

			// apply failed
			if (result == true)
			{
				affect.Stop();
			}
			// apply success
			else
			{
				affects.Add(affect);
			}

			// Replicates only while alive and connected. Damage goes out through SendDamage
			// without a Can_SendMessage check, while stun, weak, poison and explosion go out as
			// RPC_Apply_Abnormal only when Can_SendMessage allows it, carrying the creator's view
			// id.
			if (IsAlive == true)
			{
				if (NetworkMgr.IsConnected() == true)
				{
					switch (affect.GetAffectType())
					{
						case AffectType.Damage:
							{
								SendDamage(affect);
							}
							break;

						case AffectType.Stun:
						case AffectType.Weak:
						case AffectType.Poison:
						case AffectType.Explosion:
							{
								if (Can_SendMessage() == true)
								{
									photonView.RPC("RPC_Apply_Abnormal", PhotonTargets.Others, affect.Creator.photonView.viewID, affect.GetAffectType());
								}
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Ignores an affect that is not in the list, so a second removal does not stop it twice.
		/// </summary>
		public void RemoveAffect(Affect affect)
		{
			if (affects.Contains(affect) == false)
			{
				return;
			}

			affect.Stop();
			affects.Remove(affect);
		}

		/// <summary>
		/// Stops every affect and then empties the list. It indexes the live list with a fixed
		/// count, so Stop must not add or remove affects.
		/// </summary>
		protected void ClearAffects()
		{
			int count = affects.Count;
			for (int i = 0; i < count; ++i)
			{
				affects[i].Stop();
			}

			affects.Clear();
		}

		/// <summary>
		/// Returns null here. Push, PushAround, EndBack_Attack, SetAffectDatas and the damage RPCs
		/// all need an override to find any affect data.
		/// </summary>
		public virtual SDataAffect GetAffectData(string name)
		{
			return null;
		}
		#endregion

		#region ParticleEffect
		/// <summary>
		/// Delegates to CharacterAnimation, so without one no particle is made and the result is
		/// null.
		/// </summary>
		public GameObject CreateParticle(GameObject prefab, string dummy_name = "", bool attach = false)
		{
			if (characterAnimation != null)
			{
				return characterAnimation.CreateParticle(prefab, dummy_name, attach);
			}

			return null;
		}
		#endregion

		#region back attack
		/// <summary>
		/// Requires being alive, a neutral animation (characterAnimation must exist) and no current
		/// pairing, then picks a target with FindBackAttackTarget. Online, it asks the target's
		/// owner through RPC_TryBackAttack on this controller's view and returns true before the
		/// hold is confirmed. Offline, it calls the target's OnBack_Hold directly and returns false
		/// after logging if the target refuses.
		/// </summary>
		public virtual bool TryBackAttack()
		{
			if (IsAlive == false)
			{
				return false;
			}

			if (characterAnimation.IsNeutral() == false)
			{
				return false;
			}

			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return false;
			}

			MoveController attack_target = FindBackAttackTarget();
			if (attack_target != null)
			{
				if (Can_SendMessage() == true)
				{
					photonView.RPC("RPC_TryBackAttack", attack_target.photonView.owner, attack_target.photonView.viewID);

					return true;
				}
				else
				{
					if (attack_target.OnBack_Hold(this) == true)
					{
						return true;
					}
					else
					{
						Debug.LogError("fail to back attack", this);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Searches hostile layers in a 2-unit sphere. A candidate must pass CheckIfBackAttackable,
		/// be farther than 0.5 units, lie within backAttackAngle of this forward, and face nearly
		/// the same way, meaning the dot of the two forwards is above backAttackCos. With the
		/// 30-degree default, a target straight ahead facing 20 degrees off gives cos 20 ≈ 0.94
		/// &gt; 0.866 and qualifies; one facing 40 degrees off gives 0.77 and is skipped. Among the
		/// qualifying targets, the one with the lowest forward dot is kept.
		/// </summary>
		protected MoveController FindBackAttackTarget()
		{
			int hostile_layers = GetHostileLayers();
			// The base GetHostileLayers returns 0, and then no search is done and the result is
			// null.
			if (hostile_layers > 0)
			{
				// Starts above any possible dot value, so the first qualifying candidate always
				// replaces it.
				float min_back_attack_cos = float.MaxValue;
				MoveController backattack_target = null;

				Collider[] hostiles = Physics.OverlapSphere(cachedTransform.position, 2f, hostile_layers);
				int hostile_count = hostiles.Length;
				for (int i = 0; i < hostile_count; ++i)
				{
					Collider hostile = hostiles[i];
					MoveController target_controller = hostile.GetComponent<MoveController>();
					if (target_controller != null)
					{
						Transform target = target_controller.CachedTransform;

						if (target_controller.CheckIfBackAttackable() == false)
						{
							continue;
						}

						if (Vector3.Distance(target.position, cachedTransform.position) <= 0.5f)
						{
							continue;
						}

						// 타겟이 내 앞에 있는가
						float next_dot = Vector3.Dot(cachedTransform.forward, (target.position - cachedTransform.position).normalized);
						if (next_dot <= backAttackCos)
						{
							continue;
						}

						// 백어택 각도
						float test_value = Vector3.Dot(cachedTransform.forward, target.forward);
						if (test_value <= backAttackCos)
						{
							continue;
						}

						// 가장 각도가 작은 타겟
						if (test_value >= min_back_attack_cos)
						{
							continue;
						}

						// 타겟 지정
						backattack_target = target_controller;

						// 갱신
						min_back_attack_cos = test_value;
					}
				}

				return backattack_target;
			}

			return null;
		}

		/// <summary>
		/// A target without HP is never back-attackable. Otherwise it must be alive, not
		/// invincible, not groggy, not untouchable and not already paired.
		/// </summary>
		protected virtual bool CheckIfBackAttackable()
		{
			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return false;
			}

			if (hp != null)
			{
				if (IsAlive == false)
				{
					return false;
				}

				if (hp.IsInvincible == true)
				{
					return false;
				}
			}
			else
			{
				return false;
			}

			if (status != null && status.IsGroggy == true)
			{
				return false;
			}

			if (characterAnimation.IsUntouchable() == true)
			{
				return false;
			}

			return true;
		}
		#endregion

		#region guard
		/// <summary>
		/// Returns 0 unless guarding and the angle between attack_dir and forward exceeds
		/// guardAngle. Vector3.Angle lies between 0 and 180, so with 90 an attack_dir opposite the
		/// facing (180) passes and one along it (0) does not. On success it returns guardLevel,
		/// plus 3 when the AddGuardLevel roll succeeds.
		/// </summary>
		public int TryGuard(Vector3 attack_dir)
		{
			if (characterAnimation != null)
			{
				if (characterAnimation.IsGuarding() == true)
				{
					float angle = Vector3.Angle(attack_dir, cachedTransform.forward);
					if (Mathf.Abs(angle) > guardAngle)
					{
						int level = 0;
						// The roll uses the skill value cast to int. A success starts the
						// two-second guard skill, which blocks further rolls until EndGuardSkill
						// clears addGuardEffect.
						if ((addGuardEffect == null) && (Util.CheckProbability((int)ability.GetSkillValue(SkillType.AddGuardLevel)) == true))
						{
							// 가드 강화
							level = 3;

							// add guard effect
							StartGuardSkill();
						}

						return guardLevel + level;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Shows the effect attached at the Center dummy when a prefab exists, schedules
		/// EndGuardSkill two seconds later, and tells the other clients to run the same skill.
		/// </summary>
		private void StartGuardSkill()
		{
			if (addGuardEffectPrefab != null)
			{
				addGuardEffect = CreateParticle(addGuardEffectPrefab, "Center", true);
			}

			Invoke("EndGuardSkill", 2f);

			if (Can_SendMessage() == true)
			{
				photonView.RPC("RPC_StartGuardSkill", PhotonTargets.Others);
			}
		}

		/// <summary>
		/// Returns the effect to the pool only when one exists, so calling it from Reset with no
		/// effect does nothing.
		/// </summary>
		private void EndGuardSkill()
		{
			if (addGuardEffect != null)
			{
				Pools.Release(addGuardEffect);
			}

			addGuardEffect = null;
		}
		#endregion

		#region parry
		/// <summary>
		/// Only a local object with a positive Parry ability can parry, and a zero attack_dir never
		/// parries. The angle test is the same as TryGuard's but uses parryAngle. It only decides;
		/// OnSuccessParry performs the reaction.
		/// </summary>
		public bool TryParry(Vector3 attack_dir)
		{
			// only local obj
			if (isLocal == false)
			{
				return false;
			}

			if (ability == null)
			{
				return false;
			}

			if (attack_dir != Vector3.zero && ability.Parry > 0f)
			{
				float angle = Vector3.Angle(attack_dir, cachedTransform.forward);
				if (Mathf.Abs(angle) > parryAngle)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Repeats the local, alive and Parry checks. It then knocks the attacker back with the
		/// Push2 affect, turns to face the attacker on the horizontal plane, and starts the parry
		/// counter animation.
		/// </summary>
		public virtual bool OnSuccessParry(MoveController attacker)
		{
			// only local obj
			if (isLocal == false)
			{
				return false;
			}

			if (IsAlive == false)
			{
				return false;
			}

			if (ability.Parry <= 0f)
			{
				return false;
			}

			// 넉백
			Push(attacker, "Push2");

			cachedTransform.forward = Util.GetFlatDirection(cachedTransform.position, attacker.CachedTransform.position);
			characterAnimation.StartParry_Attack();

			return true;
		}
		#endregion

		#region part attack
		/// <summary>
		/// Ignored while already paired. Online, it sends RPC_TryPartAttack with the part id to the
		/// owner of the part's controller. Offline, it calls that controller's OnPart_Hold directly
		/// and only logs if the hold is refused.
		/// </summary>
		public void TryPartAttack(BreakablePart breakable_part)
		{
			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return;
			}

			MoveController part_target = breakable_part.GetOwner();
			if (Can_SendMessage() == true)
			{
				photonView.RPC("RPC_TryPartAttack", part_target.photonView.owner, part_target.photonView.viewID, breakable_part.part);
			}
			else
			{
				if (part_target.OnPart_Hold(this, breakable_part) == false)
				{
					Debug.LogError("fail to part attack", this);
				}
			}
		}
		#endregion

		#region action
		/// <summary>
		/// Creates the action without consulting managedActions, so the same action can run several
		/// times at once.
		/// </summary>
		public void PlayAction(string action_name)
		{
			if (IsAlive == false)
			{
				return;
			}

			SDataAction action_data = GetActionData(action_name);
			if (action_data != null)
			{
				ActionBase action = CreateAction(action_data);

				if (action == null)
				{
					Debug.LogError("fail to create action " + action_name, this);
				}
			}
			else
			{
				Debug.LogError("cant find action name " + action_name, this);
			}
		}

		/// <summary>
		/// Same as PlayAction, except it skips a name already tracked in managedActions;
		/// EndBodyAction ends it.
		/// </summary>
		public void StartBodyAction(string action_name)
		{
			if (IsAlive == false)
			{
				return;
			}

			if (managedActions.ContainsKey(action_name) == true)
			{
				return;
			}

			SDataAction action_data = GetActionData(action_name);
			if (action_data != null)
			{
				ActionBase action = CreateAction(action_data);
				if (action == null)
				{
					Debug.LogError("fail to create action " + action_name, this);
				}
			}
		}

		/// <summary>
		/// Only destroys the tracked action; the entry leaves managedActions through
		/// RemoveManagedAction, not here.
		/// </summary>
		public void EndBodyAction(string action_name)
		{
			ActionBase action = null;
			if (managedActions.TryGetValue(action_name, out action) == true)
			{
				action.Destroy();
			}
		}

		/// <summary>
		/// Finds the dummy object named by ProjectileName on the animation, takes a pooled copy at
		/// the dummy's position and rotation, activates it, and adds the component for the action
		/// type. Init then gives the component this controller, the target and the data. Returns
		/// null when dead, when the dummy or pool copy is missing, for an unknown type, or for a
		/// Hit without a target.
		/// </summary>
		public virtual ActionBase CreateAction(SDataAction action_data)
		{
			if (IsAlive == false)
			{
				return null;
			}

			GameObject go = characterAnimation.GetDummyObject(action_data.ProjectileName);
			if (go != null)
			{
				Transform go_tm = go.transform;
				GameObject instance = Pools.Acquire(go, go_tm.position, go_tm.rotation, null);
				if (instance != null)
				{
					instance.SetActive(true);
					Transform instance_tm = instance.transform;
					// Defaults to the current targetController; only the Hit case replaces it.
					MoveController actual_target = targetController;

					ActionBase action = null;
					switch (action_data.Type)
					{
						// Body, Hit, Direct, Gesture and Enclose stay under the dummy's parent.
						// Shot, Throw, Homming and Floor are detached to world space and take the
						// dummy's lossyScale, so their world size matches the dummy.
						case ActionType.Body:
							{
								instance_tm.parent = go_tm.parent;
								instance_tm.localScale = go_tm.localScale;

								action = instance.AddComponent<BodyAction>();
							}
							break;

						case ActionType.Hit:
							{
								instance_tm.parent = go_tm.parent;
								instance_tm.localScale = go_tm.localScale;

								{
									// A hit aims at the back-attack victim first, then at the
									// owner of the attacked part, and no component is added when
									// neither exists.
									if (backAttackTo != null)
									{
										actual_target = backAttackTo;
									}
									else if (partAttackTo != null)
									{
										actual_target = partAttackTo.GetOwner();
									}
									else
									{
										actual_target = null;
									}

									if (actual_target != null)
									{
										action = instance.AddComponent<HitAction>();
									}
								}
							}
							break;

						case ActionType.Direct:
							{
								instance_tm.parent = go_tm.parent;
								action = instance.AddComponent<DirectAction>();
							}
							break;

						case ActionType.Shot:
							{
								instance_tm.parent = null;
								instance_tm.localScale = go_tm.lossyScale;
								action = instance.AddComponent<ShotAction>();
							}
							break;

						case ActionType.Throw:
							{
								instance_tm.parent = null;
								instance_tm.localScale = go_tm.lossyScale;
								action = instance.AddComponent<ThrowAction>();
							}
							break;

						case ActionType.Homming:
							{
								instance_tm.parent = null;
								instance_tm.localScale = go_tm.lossyScale;
								action = instance.AddComponent<HommingAction>();
							}
							break;

						case ActionType.Floor:
							{
								instance_tm.parent = null;
								instance_tm.localScale = go_tm.lossyScale;
								action = instance.AddComponent<FloorAction>();
							}
							break;

						case ActionType.Gesture:
							{
								instance_tm.parent = go_tm.parent;
								instance_tm.localScale = go_tm.localScale;
								action = instance.AddComponent<GestureAction>();
							}
							break;

						case ActionType.Enclose:
							{
								instance_tm.parent = go_tm.parent;
								instance_tm.localScale = go_tm.localScale;
								if (action_data.Target == Target.ToMe)
								{
									// When the enclose targets this controller itself, it starts
									// at a tenth of unit size instead of the dummy's scale.
									instance_tm.localScale = new Vector3(0.1f, 0.1f, 0.1f);
								}
								action = instance.AddComponent<EncloseAction>();
							}
							break;

						default:
							Debug.LogError("unknown action type " + action_data.Type, this);
							return null;
					}

					if (action != null)
					{
						action.Init(this, actual_target, action_data);
					}

					return action;
				}
			}

			return null;
		}

		/// <summary>
		/// The first action stored under a name wins; later ones with the same name are not
		/// tracked.
		/// </summary>
		public void AddManagedAction(string action_name, ActionBase action)
		{
			if (managedActions.ContainsKey(action_name) == true)
			{
				return;
			}

			managedActions.Add(action_name, action);
		}

		public void RemoveManagedAction(string action_name)
		{
			if (managedActions.ContainsKey(action_name) == false)
			{
				return;
			}

			managedActions.Remove(action_name);
		}

		/// <summary>
		/// Destroys the actions from a copy of the values, so the dictionary is not enumerated
		/// while they are torn down, then empties it.
		/// </summary>
		public void ClearManagedActions()
		{
			if (managedActions.Count == 0)
			{
				return;
			}

			List<ActionBase> items = new List<ActionBase>(managedActions.Values);
			int action_count = items.Count;
			for (int i = 0; i < action_count; ++i)
			{
				items[i].Destroy();
			}

			managedActions.Clear();
		}
		#endregion

		/// <summary>
		/// With a type given, removes every affect of exactly that type, whatever the type is. With
		/// None, it removes groggy, stun, weak, poison and explosion and keeps the others. It works
		/// on a copy because RemoveAffect edits the list.
		/// </summary>
		public void ClearAbnormals(AffectType affect_type = AffectType.None)
		{
			List<Affect> items = new List<Affect>(affects);
			int affect_count = items.Count;
			for (int i = 0; i < affect_count; ++i)
			{
				Affect affect = items[i];
				// 특정 이펙트만 삭제
				if (affect_type != AffectType.None)
				{
					if (affect.GetAffectType() == affect_type)
					{
						RemoveAffect(affect);
					}
				}
				else
				{
					// 이상상태 전부 클리어
					switch (affect.GetAffectType())
					{
						case AffectType.Groggy:
						case AffectType.Stun:
						case AffectType.Weak:
						case AffectType.Poison:
						case AffectType.Explosion:
							RemoveAffect(affect);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Drops damage while the game is suspended, while the animation is untouchable, and while
		/// this controller is part of a part or back attack pairing. If OnDamage leaves it dead, it
		/// dies here, and when allowed the other clients replay the death through RPC_OnDie using
		/// the creator's view id and affect name.
		/// </summary>
		public void ApplyDamage(Affect_Damage affect)
		{
			if (gm.IsSuspend() == true)
			{
				return;
			}

			if (characterAnimation != null)
			{
				if (characterAnimation.IsUntouchable() == true)
				{
					return;
				}
			}

			// groggy attacking
			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return;
			}

			OnDamage(affect);

			// die
			if (IsAlive == false)
			{
				OnDie(affect);

				// send message
				if (Can_SendMessage() == true)
				{
					photonView.RPC("RPC_OnDie", PhotonTargets.Others, affect.Creator.photonView.viewID, affect.Name, affect.GetActionType(), affect.GetTrailDir());
				}
			}
		}

		/// <summary>
		/// Sends only the creator's view id, the affect name, the action type and the trail
		/// direction. Receivers rebuild the affect in RPC_Apply_Damage from the creator's own
		/// affect data.
		/// </summary>
		protected virtual void SendDamage(Affect affect)
		{
			photonView.RPC("RPC_Apply_Damage", PhotonTargets.Others, affect.Creator.photonView.viewID, affect.Name, affect.GetActionType(), affect.GetTrailDir());
		}

		protected virtual void OnHit(Affect_Damage affect)
		{
		}

		/// <summary>
		/// Takes HP, notifies the creator through OnHit and the spawner, and for valid damage lets
		/// Status react. The hit animation plays with the step Status picks, but only if Status has
		/// not turned groggy.
		/// </summary>
		protected virtual void OnDamage(Affect_Damage affect)
		{
			// groggy attacking
			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return;
			}

			hp.OnDamage(affect);

			if (affect.Creator != null)
			{
				affect.Creator.OnHit(affect);
			}

			if (spawner != null)
			{
				spawner.OnSpawnedDamage();
			}

			if (affect.IsValid_Damage() == true && status != null)
			{
				status.OnDamage(affect);

				if (status.IsGroggy == false)
				{
					int hit_step = status.GetHitStep(affect);
					characterAnimation.Hit(affect, hit_step);
				}
			}
		}

		/// <summary>
		/// Steps in order: the behaviour tree stops, HP and Status record the death, actions and
		/// affects are cleared, the spawner is told, and Die decides the body's fate. RPC_OnDie and
		/// KillMySelf also reach it, bypassing ApplyDamage.
		/// </summary>
		private void OnDie(Affect_Damage affect)
		{
			StopBehaviourTree();

			hp.OnDie(affect);

			if (status != null)
			{
				status.OnDie();
			}

			ClearManagedActions();
			ClearAffects();

			if (spawner != null)
			{
				spawner.OnSpawnedDie();
			}

			Die(affect);
		}

		/// <summary>
		/// Moves the object to the dead layer and clears the animation state. It falls back to a
		/// normal death whenever gm has no Explosive, so Cut, Slash and Blast need one.
		/// </summary>
		protected virtual void Die(Affect_Damage affect)
		{
			cachedObject.layer = LayerMask.NameToLayer("dead");

			if (characterAnimation != null)
			{
				characterAnimation.ClearAll();
			}

			DestructionType destruct_type = affect.GetDestructionType();
			if (gm.Explosive == null)
			{
				destruct_type = DestructionType.Normal;
			}

			Destruct(destruct_type, affect.GetAttackDir());
		}

		/// <summary>
		/// Normal plays the death animation and starts the HP decay. Cut and Blast explode the mesh
		/// at once, spawn their effect facing against attack_dir, and call OnEnd after
		/// Explosive.DeactivateTimeout. Slash plays the death animation and effect first and
		/// explodes 1.2 seconds later in SlashBody. Without gm.Explosive, the three exploding cases
		/// do nothing.
		/// </summary>
		protected void Destruct(DestructionType destruction_type, Vector3 attack_dir)
		{
			switch (destruction_type)
			{
				case DestructionType.Normal:
					{
						if (characterAnimation != null)
						{
							characterAnimation.OnDie();
						}

						StartDecay();
					}
					break;

				case DestructionType.Cut:
					{
						if (gm.Explosive != null)
						{
							gm.Explosive.ExplodeObject(DestructionType.Cut, this.gameObject, GetCenter(), attack_dir, OnExplosion);

							// 이펙트 생성
							if (cutEffectPrefab != null)
							{
								GameObject slashgo = CreateParticle(cutEffectPrefab, "Center");
								if (slashgo != null)
								{
									slashgo.transform.forward = -attack_dir;
								}
							}

							Invoke("OnEnd", gm.Explosive.DeactivateTimeout);
						}
					}
					break;

				case DestructionType.Slash:
					{
						if (gm.Explosive != null)
						{
							if (characterAnimation != null)
							{
								characterAnimation.OnDie();
							}

							if (slashEffectPrefab != null)
							{
								slashEffect = CreateParticle(slashEffectPrefab, "Center");
								if (slashEffect != null)
								{
									slashEffect.transform.forward = -attack_dir;
								}
							}

							Invoke("SlashBody", 1.2f);
						}
					}
					break;

				case DestructionType.Blast:
					{
						if (gm.Explosive != null)
						{
							gm.Explosive.ExplodeObject(DestructionType.Blast, this.gameObject, GetCenter(), attack_dir, OnExplosion);

							// 이펙트 생성
							if (blastEffectPrefab != null)
							{
								GameObject blastgo = CreateParticle(blastEffectPrefab, "Center");
								if (blastgo != null)
								{
									blastgo.transform.forward = -attack_dir;
								}
							}

							Invoke("OnEnd", gm.Explosive.DeactivateTimeout);
						}
					}
					break;
			}
		}

		#region slash
		/// <summary>
		/// Detaches the slash effect and sets it upright so it stays in place when the body breaks.
		/// It then explodes with no direction and schedules OnEnd.
		/// </summary>
		private void SlashBody()
		{
			if (slashEffect != null)
			{
				slashEffect.transform.parent = null;
				slashEffect.transform.up = Vector3.up;
				slashEffect = null;
			}

			gm.Explosive.ExplodeObject(DestructionType.Slash, this.gameObject, GetCenter(), Vector3.zero, OnExplosion);
			Invoke("OnEnd", gm.Explosive.DeactivateTimeout);
		}
		#endregion

		/// <summary>
		/// Exploder callback that handles only ExplosionFinished. Every fragment the pool reports
		/// as active gets blended light probes. When HP has Decay settings, each fragment material
		/// is replaced by a new dissolve material copying the colour, the main texture and, if
		/// enabled, the normal map. A Dissolve component is then reset or added and triggered with
		/// the decay curve, start percent, time and speed.
		/// </summary>
		protected void OnExplosion(float timeMS, Exploder.ExploderObject.ExplosionState state)
		{
			if (state != Exploder.ExploderObject.ExplosionState.ExplosionFinished)
			{
				return;
			}

			List<Exploder.Fragment> fragments = Exploder.FragmentPool.Instance.GetActiveFragments();
			int count = fragments.Count;
			for (int i = 0; i < count; ++i)
			{
				Exploder.Fragment debris = fragments[i];
				debris.meshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;

				// Dissolve
				if (hp != null && hp.Decay != null)
				{
					Material[] fragment_materials = new Material[debris.meshRenderer.materials.Length];
					for (int j = 0; j < fragment_materials.Length; j++)
					{
						Material original_material = debris.meshRenderer.materials[j];

						Material dissolve_material = new Material(hp.Decay.dissolveMaterial);
						if (dissolve_material != null)
						{
							dissolve_material.color = original_material.color;

							if (original_material.IsKeywordEnabled("_NORMALMAP") == true)
							{
								dissolve_material.EnableKeyword("_NORMALMAP");
								dissolve_material.SetTexture("_BumpMap", original_material.GetTexture("_BumpMap"));
								dissolve_material.SetTextureOffset("_BumpMap", original_material.GetTextureOffset("_BumpMap"));
								dissolve_material.SetTextureScale("_BumpMap", original_material.GetTextureScale("_BumpMap"));
							}

							dissolve_material.SetTexture("_MainTex", original_material.GetTexture("_MainTex"));
							dissolve_material.SetTextureOffset("_MainTex", original_material.GetTextureOffset("_MainTex"));
							dissolve_material.SetTextureScale("_MainTex", original_material.GetTextureScale("_MainTex"));

							dissolve_material.SetFloat("_Cutoff", 0.05f);

							fragment_materials[j] = dissolve_material;
						}
					}

					debris.meshRenderer.materials = fragment_materials;

					BeautifulDissolves.Dissolve dissolve = debris.gameObject.GetComponent<BeautifulDissolves.Dissolve>();
					if (dissolve != null)
					{
						dissolve.Reset();
					}
					else
					{
						dissolve = debris.gameObject.AddComponent<BeautifulDissolves.Dissolve>();
					}

					dissolve.TriggerDissolve(false, false, hp.Decay.curve, hp.Decay.startPercent, hp.Decay.time, hp.Decay.speed);
				}
			}
		}

		/// <summary>
		/// Delegates to HP without a null check.
		/// </summary>
		protected void StartDecay()
		{
			hp.StartDecay();
		}

		public virtual void EndDecay()
		{
			OnEnd();
		}

		/// <summary>
		/// Last step of a death: cancels pending invokes, reactivates the whole hierarchy, and
		/// returns the object to the spawner through OnSpawnedEnd.
		/// </summary>
		protected virtual void OnEnd()
		{
			Debug.Log("OnEnd " + Time.time);

			this.CancelInvoke();

			Util.SetActiveRecursively(cachedTransform, true);

			if (spawner != null)
			{
				spawner.OnSpawnedEnd();
			}
		}

		public virtual void SetMotionBlur(float strength)
		{
		}

		public virtual void ZoomInCamera(float in_speed, float fov)
		{
		}

		public virtual void ZoomOutCamera(float out_speed)
		{
		}

		// groggy
		public virtual void MakeGroggy()
		{
			if (characterAnimation != null)
			{
				characterAnimation.StartGroggy();
			}
		}

		public virtual void ReleaseGroggy()
		{
			if (characterAnimation != null)
			{
				characterAnimation.EndGroggy();
			}
		}

		/// <summary>
		/// Clears abnormals and running actions and plays the Fatal1 finisher. Ten seconds later
		/// ReleaseFatal ends groggy and starts the decay, unless a CancelInvoke from Reset,
		/// OnPart_Hold or OnEnd runs first.
		/// </summary>
		protected virtual void MakeFatal()
		{
			ClearAbnormals();
			ClearManagedActions();

			BreakParts _break_part = BreakParts.Fatal1;

			characterAnimation.StartFatal(_break_part);

			Invoke("ReleaseFatal", 10);
		}

		private void ReleaseFatal()
		{
			status.EndGroggy();
			StartDecay();
		}

		public void ShowBreakablePart(BreakParts part_type)
		{
			if (status != null)
			{
				status.ShowBreakablePart(part_type);
			}
		}

		public virtual void MakeStun()
		{
			if (characterAnimation != null)
			{
				characterAnimation.Stun();
			}
		}

		public virtual void ReleaseStun()
		{
			if (characterAnimation != null)
			{
				characterAnimation.ReleaseStun();
			}
		}

		#region part
		/// <summary>
		/// Victim side of a part attack; it is refused while paired or when the attacker is missing
		/// or dead. It cancels pending invokes such as ReleaseFatal, clears abnormals, records the
		/// attacker, ends groggy, and forces the animator into the hold pose. Finally the attacker
		/// starts its own side, which disables its controller collider. It needs both status and
		/// characterAnimation.
		/// </summary>
		public bool OnPart_Hold(MoveController attacker, BreakablePart breakable_part)
		{
			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return false;
			}

			if (attacker == null || attacker.IsAlive == false)
			{
				return false;
			}

			this.CancelInvoke();

			// 이상상태 클리어 (else attacking!!)
			ClearAbnormals(AffectType.None);

			partAttackBy = attacker;

			status.EndGroggy();

			characterAnimation.Part_Hold(breakable_part);
			characterAnimation.ForceUpdateAnimator();

			partAttackBy.StartPart_Attack(breakable_part);

			return true;
		}

		/// <summary>
		/// A living target just leaves the hold animation. A dead one is destroyed: a part whose
		/// special animation index is above 0 gets a normal death, and any other part blasts the
		/// body away from the attacker. partAttackBy is cleared only after the blast direction has
		/// read it.
		/// </summary>
		public void OnPart_Released(BreakablePart breakable_part)
		{
			if (IsAlive == true)
			{
				characterAnimation.Part_Release();
			}
			else
			{
				// 비주얼 분리
				if (breakable_part.GetSpecialAniIndex() > 0)
				{
					Destruct(DestructionType.Normal, Vector3.zero);
				}
				else
				{
					Destruct(DestructionType.Blast, cachedTransform.position - partAttackBy.CachedTransform.position);
				}
			}

			partAttackBy = null;
		}

		public void OnPart_Hit(BreakablePart breakable_part)
		{
			characterAnimation.Part_Hit(breakable_part);
		}

		/// <summary>
		/// Attacker side of the part attack; EndPart_Attack turns the collider back on.
		/// </summary>
		public virtual void StartPart_Attack(BreakablePart breakable_part)
		{
			SetContollerCollider(false);
		}

		public virtual void EndPart_Attack()
		{
			SetContollerCollider(true);
		}
		#endregion

		#region back
		/// <summary>
		/// Victim side of a back attack. After the alive, pairing and invincibility checks, it asks
		/// the attacker to start. Stun is cleared, backAttackBy is set and the hold animation plays
		/// only if StartBack_Attack agrees, so a refusal leaves both sides unchanged.
		/// </summary>
		protected bool OnBack_Hold(MoveController attacker)
		{
			if (IsAlive == false)
			{
				return false;
			}

			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return false;
			}

			if (hp.IsInvincible == true)
			{
				return false;
			}

			if (attacker.StartBack_Attack(this) == true)
			{
				ClearAbnormals(AffectType.Stun);

				backAttackBy = attacker;

				characterAnimation.Back_Hold();

				return true;
			}

			return false;
		}

		public void OnBack_Hit()
		{
			characterAnimation.Back_Hit();
		}

		/// <summary>
		/// Does nothing when not held, so a second release is ignored.
		/// </summary>
		public void OnBack_Release()
		{
			if (backAttackBy != null)
			{
				characterAnimation.Back_Release();

				backAttackBy = null;
			}
		}

		/// <summary>
		/// Attacker side. It records the victim, moves to the ground point one unit behind the
		/// victim (the victim's position minus its forward), and takes the victim's facing so both
		/// face the same way.
		/// </summary>
		public virtual bool StartBack_Attack(MoveController target)
		{
			if (IsAlive == false)
			{
				return false;
			}

			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return false;
			}

			backAttackTo = target;

			Vector3 target_contact;
			Vector3 target_back = backAttackTo.CachedTransform.position - backAttackTo.CachedTransform.forward * 1f;
			Util.GetGroundContact(target_back, out target_contact);
			cachedTransform.position = target_contact;

			cachedTransform.forward = backAttackTo.CachedTransform.forward;
			characterAnimation.StartBack_Attack();

			return true;
		}

		/// <summary>
		/// Knocks back the other hostiles within 3 units while backAttackTo is still set, so the
		/// victim is skipped. The victim is released before its explosion affect is added, so it no
		/// longer counts as back-attacking when the affect arrives.
		/// </summary>
		public void EndBack_Attack()
		{
			if (backAttackTo != null)
			{
				MoveController backattack_target = backAttackTo;

				// 넉백
				PushAround("Push2");
				
				backAttackTo.OnBack_Release();
				backAttackTo = null;

				// 백 어택 주변 피해
				SDataAffect affect_data = GetAffectData("BackAttack");
				if (affect_data != null)
				{
					Affect affect = new Affect_Explosion();
					affect.Init(this, backattack_target, ActionType.Direct, affect_data, Vector3.zero);
					backattack_target.AddAffect(affect);
				}
				else
				{
					Debug.LogWarning("cant find affect BackAttack", this);
				}
			}
		}
		#endregion

		#region Gesture
		/// <summary>
		/// Only a local, living, unpaired controller can gesture.
		/// </summary>
		public void PlayGesture(int gesture_index)
		{
			if (isLocal == false)
			{
				return;
			}

			if (IsAlive == false)
			{
				return;
			}

			if (IsPartAttacking == true || IsBackAttacking == true)
			{
				return;
			}

			characterAnimation.PlayGesture(gesture_index);
		}
		#endregion

		#region Animation
		public void ForceAnimation(string ani_name)
		{
			if (isLocal == false)
			{
				return;
			}

			if (characterAnimation != null)
			{
				characterAnimation.ForceAnimation(ani_name);
			}
		}
		#endregion

		// item
		public void OnPickUp()
		{
			if (pickupEffectPrefab != null)
			{
				CreateParticle(pickupEffectPrefab, "Center", true);
			}
		}

		public virtual void OnPickupItem(DropData[] drop_item)
		{
			OnPickUp();
		}

		/// <summary>
		/// HP is added only on the local instance, which then sends its health through
		/// OnPhotonSerializeView; the pickup effect plays on every instance.
		/// </summary>
		public void OnHPOrbPickup(float add)
		{
			if (isLocal == true && hp != null)
			{
				hp.AddHP(add);
			}

			OnPickUp();
		}

		// skill
		public void CheckIfBerserker()
		{
			// Does nothing without a berserker prefab. The effect shows while GetBerserkerPower is
			// positive and is released otherwise, and the null check keeps at most one instance
			// alive.
			if (berserkerEffectPrefab == null)
			{
				return;
			}

			// 광분 체력
			if (GetBerserkerPower() > 0f)
			{
				// add berserker effect
				if (berserkerEffect == null)
				{
					berserkerEffect = CreateParticle(berserkerEffectPrefab, "Center", true);
				}
			}
			else
			{
				// remove berserker effect
				if (berserkerEffect != null)
				{
					Pools.Release(berserkerEffect);
				}

				berserkerEffect = null;
			}
		}

		/// <summary>
		/// Plays the effect here and, when allowed, asks the other clients to play it too.
		/// </summary>
		public void UseExtraLife()
		{
			if (extraLifeEffectPrefab != null)
			{
				CreateParticle(extraLifeEffectPrefab, "Center", true);
			}

			if (Can_SendMessage() == true)
			{
				photonView.RPC("RPC_UseExtraLife", PhotonTargets.Others);
			}
		}

		/// <summary>
		/// Builds a one-off damage affect against itself with the chosen destruction type and hands
		/// it straight to OnDie. This skips the HP damage, the hit reaction and the death RPC.
		/// </summary>
		public void KillMySelf(DestructionType destruction_type = DestructionType.Normal)
		{
			if (IsAlive == false)
			{
				return;
			}

			Affect_KillMySelf killmyself = null;
			SDataAffect self_data = new SDataAffect();
			if (self_data != null)
			{
				self_data.Type = AffectType.Damage;
				self_data.DestructionType = destruction_type;
				self_data.AttackRate = 10000; // 10000 100%
				self_data.ElementRate = 10000;
				self_data.AbnormalRate = 10000;
				self_data.DefenseRate = 10000;
				self_data.NormalAttackLevel = 1;
				self_data.GuardAttackLevel = 1;
				self_data.Defensible = false;
				self_data.NumDot = 1;
				self_data.EffectName = string.Empty;
				self_data.EffectDummyName = string.Empty;
				self_data.Fatal = false;

				killmyself = new Affect_KillMySelf();
				killmyself.Init(this, this, ActionType.Enclose, self_data, Vector3.zero);

				OnDie(killmyself);
			}
		}

		public void Summon()
		{
			if (spawner != null)
			{
				spawner.OnSpawnedSummon(this);
			}
		}

		// 텔레포트
		public virtual void Teleport(Vector3 pos, Vector3 forward)
		{
			cachedTransform.position = pos;
			cachedTransform.forward = forward;
			Util.PutOnGround(cachedTransform);
		}

		/// <summary>
		/// Needs the named push affect data. It pushes every hostile controller within 3 units
		/// except itself, the owner of partAttackTo, and backAttackTo.
		/// </summary>
		protected void PushAround(string push_affect)
		{
			// push hostile
			SDataAffect affect_data = GetAffectData(push_affect);
			if (affect_data != null)
			{
				int layers = GetHostileLayers();
				Collider[] others = Physics.OverlapSphere(cachedTransform.position, 3f, layers);
				int count = others.Length;
				for (int i = 0; i < count; ++i)
				{
					Collider other = others[i];
					MoveController target_controller = other.GetComponent<MoveController>();
					if (target_controller == null || target_controller == this)
					{
						continue;
					}

					if (partAttackTo != null && target_controller == partAttackTo.GetOwner())
					{
						continue;
					}

					if (backAttackTo != null && target_controller == backAttackTo)
					{
						continue;
					}

					Push(target_controller, push_affect);
				}
			}
			else
			{
				Debug.LogWarning("cant find affect " + push_affect, this);
			}
		}

		/// <summary>
		/// The push is an Affect_Damage with the Enclose action type and no trail direction. It
		/// goes through the target's AddAffect, so the dead-target rule and the replication there
		/// apply.
		/// </summary>
		protected void Push(MoveController target, string push_affect)
		{
			SDataAffect affect_data = GetAffectData(push_affect);
			if (affect_data != null)
			{
				Affect affect = new Affect_Damage();
				affect.Init(this, target, ActionType.Enclose, affect_data, Vector3.zero);
				target.AddAffect(affect);
			}
			else
			{
				Debug.LogWarning("cant find affect " + push_affect, this);
			}
		}

		// command
		public virtual void SetCommand(Vector2 move_input, Command cmd)
		{
		}

		public virtual void SetContollerCollider(bool enable)
		{
			if (enableControllerCollider != enable)
			{
				gm.SetControllerCollider(this, enable);
				enableControllerCollider = enable;
			}
		}

		// move
		public virtual void Move(Vector3 move)
		{
			// Only stores the velocity; Update applies it every frame.
			velocity = move;
		}

		// 필드 회복 기어 HP를 회복시킵니다
		public virtual void RecoverHP()
		{
			// 플레이어
			if (hp != null)
			{
				// Adds the full maxHealth to the current HP.
				float recover_hp = hp.maxHealth;
				hp.AddHP(recover_hp);
			}
		}

		// invincible
		public void Invincible(float delay)
		{
			// Extends the delay by the UpgradeEvade skill value times 0.001, so a skill value of
			// 500 turns a delay of 1 into 1.5. Dead or HP-less controllers are ignored.
			if (hp != null && hp.IsAlive == true)
			{
				float new_delay = delay;
				new_delay += ability.GetSkillValue(SkillType.UpgradeEvade) * 0.001f;
				hp.Invincible(new_delay);
			}
		}

		// setter
		// 공격력
		public float GetAttackPower()
		{
			return AbilityCalculator.GetAttackPower(ability);
		}

		// 광분, 체력 비율계산만 사용
		public float GetBerserkerPower()
		{
			// Non-zero only while alive with normalized HP at or below 0.3. At 0.25 it returns
			// AbilityCalculator.GetBerserker; at 0.31 it returns 0.
			if (hp != null && ability != null && hp.IsAlive == true)
			{
				// 체력 비율
				float normalized_hp = hp.NormalizedHP;
				if (normalized_hp <= 0.3f)
				{
					return AbilityCalculator.GetBerserker(ability);
				}
			}

			return 0f;
		}

		// 방어력
		public float GetDefensePower()
		{
			if (ability != null)
			{
				return AbilityCalculator.GetDefensePower(ability);
			}

			return 0f;
		}

		// 크리티컬 확률
		public int GetCriticalRate()
		{
			if (ability != null)
			{
				return AbilityCalculator.GetCriticalRate(ability);
			}
			return 0;
		}

		// 원소 공격력
		public float GetElementPower()
		{
			if (ability != null)
			{
				return AbilityCalculator.GetElementPower(ability);
			}

			return 0f;
		}

		// 원소 저항력
		public float GetElementResist(ElementType attack_element)
		{
			if (ability != null)
			{
				return AbilityCalculator.GetElementResist(attack_element, ability);
			}

			return 0f;
		}

		// 이상상태 공격력 (확률)
		public float GetAbnormalPower()
		{
			if (ability != null)
			{
				return AbilityCalculator.GetAbnormalPower(ability);
			}

			return 0f;
		}

		// 이상상태 저항력 (확률)
		public float GetAbnormalImmune(AbnormalType type)
		{
			if (ability != null)
			{
				return AbilityCalculator.GetAbnormalImmune(type, ability);
			}

			return 0f;
		}

		/// <summary>
		/// Unlike the getters above, it reads ability without a null check, so Init must have run.
		/// </summary>
		public virtual float GetForce()
		{
			return ability.Force;
		}

		/// <summary>
		/// A zero mask here makes FindBackAttackTarget, PushAround, GetHostiles and WarnAttack find
		/// nothing.
		/// </summary>
		public virtual int GetHostileLayers()
		{
			return 0;
		}

		public virtual void SetAbnormalHPGauge(AbnormalType type)
		{
		}

		#region combo and rage
		public virtual void SetCombo(ComboType combo_type, Command cmd)
		{
		}

		public virtual void ClearCombo()
		{
		}

		public virtual bool IsSuperCombo()
		{
			return false;
		}

		public virtual void SetSuperComboGauge(float normalized_gauge, bool is_add)
		{
		}

		// 분노 모드 시작
		public virtual bool StartRage()
		{
			return false;
		}

		// 분노 모드 종료
		public virtual void StopRage()
		{
		}

		// 분노 모드 게이지 꽉 찬 상태
		public virtual bool IsRageFull()
		{
			return false;
		}
		#endregion

		/// <summary>
		/// Returns false in this class, so the guarded RPCs are skipped and back and part attacks
		/// resolve locally; an override decides when RPCs go out.
		/// </summary>
		public virtual bool Can_SendMessage()
		{
			return false;
		}

		/// <summary>
		/// Uses the collider's bounds centre, or the pivot when there is no collider. Destruct uses
		/// it as the explosion centre.
		/// </summary>
		public Vector3 GetCenter()
		{
			if (cachedCollider != null)
			{
				return cachedCollider.bounds.center;
			}

			return cachedTransform.position;
		}

		/// <summary>
		/// A positive viewHeight wins. Otherwise it returns the top of the collider bounds, or the
		/// transform's y when there is no collider.
		/// </summary>
		public virtual float GetViewHeight()
		{
			if (viewHeight <= 0f)
			{
				if (cachedCollider != null)
				{
					Bounds bound = cachedCollider.bounds;
					return bound.max.y;
				}

				return cachedTransform.position.y;
			}

			return viewHeight;
		}

		public Transform GetCenterBone()
		{
			if (characterAnimation != null)
			{
				return characterAnimation.GetBip001();
			}

			return null;
		}

		/// <summary>
		/// Uses the x extent of the world-space collider bounds as the radius.
		/// </summary>
		public float GetRadius()
		{
			if (cachedCollider != null)
			{
				return cachedCollider.bounds.extents.x;
			}

			return 0f;
		}

		// behaviortree
		public virtual void StartBehaviourTree()
		{
		}

		public virtual void StopBehaviourTree()
		{
		}

		#region warning
		/// <summary>
		/// Sends OnWarnAttack to the object of every hostile collider within 7 units.
		/// </summary>
		public void WarnAttack()
		{
			Collider[] others = GetHostiles(7f);
			int count = others.Length;
			for (int i = 0; i < count; ++i)
			{
				Collider other = others[i];
				other.SendMessage("OnWarnAttack");
			}
		}

		public virtual void OnWarnAttack()
		{
		}
		#endregion

		public Collider[] GetHostiles(float radius)
		{
			return Physics.OverlapSphere(cachedTransform.position, radius, GetHostileLayers());
		}

		#region photon

		//-------------------------------------------------------------------------------
		//	<<Photon>>
		//-------------------------------------------------------------------------------
		public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			// Inactive or disabled components neither write nor read.
			if (isActiveAndEnabled == false)
			{
				return;
			}

			if (stream.isWriting)
			{
				// (client->master) any client send to master
				//-------------------------------
				//	hp health
				//-------------------------------
				if (hp != null)
				{
					// Written in a fixed order: health when HP exists, then, with an initialized
					// animator, the layer 0 state hash and the Speed, RunSpeed, RunAniX and
					// RunAniY floats.
					stream.SendNext(hp.health);
				}

				//-------------------------------
				//	animation
				//-------------------------------
				if (characterAnimation != null)
				{
					Animator anim = characterAnimation.animator;
					if (anim != null && anim.isInitialized == true)
					{
						stream.SendNext(anim.GetCurrentAnimatorStateInfo(0).fullPathHash);

						stream.SendNext(anim.GetFloat("Speed"));
						stream.SendNext(anim.GetFloat("RunSpeed"));

						stream.SendNext(anim.GetFloat("RunAniX"));
						stream.SendNext(anim.GetFloat("RunAniY"));
					}
				}
			}
			else
			{
				// (master->other clients) Master rcv from clients ( & send to other clients )
				//-------------------------------
				//	hp health
				//-------------------------------
				if (hp != null)
				{
					// Values are read in the order they were written, so both ends must take the
					// same HP and animator branches, or every later read gets the wrong value.
					hp.SetHealth((float)stream.ReceiveNext());
				}

				//-------------------------------
				//	animation
				//-------------------------------
				if (characterAnimation != null)
				{
					Animator anim = characterAnimation.animator;

					if (anim != null && anim.isInitialized == true)
					{
						int fullPathHash = (int)stream.ReceiveNext();
						AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
						// A different state is switched to at once with a zero-length crossfade.
						if (fullPathHash != state.fullPathHash)
						{
							anim.CrossFade(fullPathHash, 0.0f, 0);
						}
						else
						{
							// metamob animation 깨짐
							// add check isEnd 
							if (gm.CurProcess != GameMgr.GameProcess.End)
							{
								// this code fixes monster animation broken
								if (state.normalizedTime > 0.98f && state.loop == false)
								{
									// When the remote stays in the same non-looping state and it
									// is past 98 percent done, it restarts from the beginning,
									// except once the game process has reached End.
									anim.Play(fullPathHash, 0, 0.0f);
								}
							}
						}

						anim.SetFloat("Speed", (float)stream.ReceiveNext());
						anim.SetFloat("RunSpeed", (float)stream.ReceiveNext());

						anim.SetFloat("RunAniX", (float)stream.ReceiveNext());
						anim.SetFloat("RunAniY", (float)stream.ReceiveNext());
					}
				}
			}
		}

		// apply damage (메타몹 -> 플레이어)
		// 공격하는 메타몹만 RPC_Apply_Damage
		[PunRPC]
		public void RPC_Apply_Damage(int view_id, string affect_name, ActionType action_type, Vector3 trail_dir)
		{
			// Rebuilds the damage from the attacker's own affect data by name and applies it
			// through AddAffect. Nothing happens if the attacker or the data cannot be found.
			if (gm != null)
			{
				MoveController attacker = gm.FindSpawnedController(view_id);
				if (attacker != null)
				{
					SDataAffect data = attacker.GetAffectData(affect_name);
					if (data != null)
					{
						Affect_Damage damage = new Affect_Damage();
						damage.Init(attacker, this, action_type, data, trail_dir);
						AddAffect(damage);
					}
				}
			}
		}

		// apply abnormal
		[PunRPC]
		public void RPC_Apply_Abnormal(int view_id, AffectType affect_type)
		{
			// Maps the affect type to the matching Status abnormal and activates it for the
			// attacker. Other affect types leave abnormal null and are ignored.
			if (gm != null)
			{
				MoveController attacker = gm.FindSpawnedController(view_id);
				if (attacker != null)
				{
					Abnormal abnormal = null;
					switch (affect_type)
					{
						case AffectType.Stun: abnormal = status.GetAbnormal(AbnormalType.Stun); break;
						case AffectType.Weak: abnormal = status.GetAbnormal(AbnormalType.Weak); break;
						case AffectType.Poison: abnormal = status.GetAbnormal(AbnormalType.Poison); break;
						case AffectType.Explosion: abnormal = status.GetAbnormal(AbnormalType.Explosion); break;
					}

					if (abnormal != null)
					{
						abnormal.Activate(attacker);
					}
				}
			}
		}

		// on die
		[PunRPC]
		public void RPC_OnDie(int view_id, string affect_name, ActionType action_type, Vector3 trail_dir)
		{
			// Rebuilds the killing affect the same way as RPC_Apply_Damage but calls OnDie
			// directly, skipping HP damage and the hit reaction.
			if (gm != null)
			{
				MoveController attacker = gm.FindSpawnedController(view_id);
				if (attacker != null)
				{
					SDataAffect data = attacker.GetAffectData(affect_name);
					if (data != null)
					{
						Affect_Damage damage = new Affect_Damage();
						damage.Init(attacker, this, action_type, data, trail_dir);
						OnDie(damage);
					}
				}
			}
		}

		// part attack
		[PunRPC]
		public void RPC_TryPartAttack(int view_id, BreakParts part_type)
		{
			// Runs on the part owner's client, on the attacker's view. It performs the hold there
			// and, if the hold is accepted, tells all other clients through the target's view with
			// RPC_OnPart_Hold so they repeat it.
			if (gm != null)
			{
				MoveController part_target = gm.FindSpawnedController(view_id);
				if (part_target != null)
				{
					BreakablePart break_part = part_target.Status.GetBreakablePart(part_type);
					if (part_target.OnPart_Hold(this, break_part) == true)
					{
						part_target.photonView.RPC("RPC_OnPart_Hold", PhotonTargets.Others, this.photonView.viewID, break_part.part);
					}
					else
					{
						Debug.LogError("fail to part attack", this);
					}
				}
			}
		}

		[PunRPC]
		public void RPC_OnPart_Hold(int view_id, BreakParts part_type)
		{
			// Runs on the target's view on the other clients, and repeats the hold locally with
			// the attacker found by view id.
			if (gm != null)
			{
				MoveController part_attacker = gm.FindSpawnedController(view_id);
				if (part_attacker != null)
				{
					BreakablePart break_part = status.GetBreakablePart(part_type);
					if (OnPart_Hold(part_attacker, break_part) == false)
					{
						Debug.LogError("fail to part attack", part_attacker);
					}
				}
			}
		}

		[PunRPC]
		public void RPC_TryBackAttack(int view_id)
		{
			// Runs on the victim owner's client, on the attacker's view. It performs the back hold
			// there and, if accepted, relays it to the others through the victim's view with
			// RPC_OnBack_Hold.
			if (gm != null)
			{
				MoveController back_target = gm.FindSpawnedController(view_id);
				if (back_target != null)
				{
					if (back_target.OnBack_Hold(this) == true)
					{
						back_target.photonView.RPC("RPC_OnBack_Hold", PhotonTargets.Others, this.photonView.viewID);
					}
					else
					{
						Debug.LogError("fail to back attack", this);
					}
				}
			}
		}

		[PunRPC]
		public void RPC_OnBack_Hold(int view_id)
		{
			// Repeats the back hold on the other clients, with the attacker found by view id.
			if (gm != null)
			{
				MoveController back_attacker = gm.FindSpawnedController(view_id);
				if (back_attacker != null && OnBack_Hold(back_attacker) == false)
				{
					Debug.LogError("fail to part attack", back_attacker);
				}
			}
		}

		[PunRPC]
		public void RPC_UseExtraLife()
		{
			UseExtraLife();
		}

		[PunRPC]
		public void RPC_StartGuardSkill()
		{
			StartGuardSkill();
		}

		#endregion
	}
}
